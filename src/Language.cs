/*
 * Holds one language's display settings: whether to show the logo, the line spacing, and a list of
 * fonts. The constructor picks font indexes into fontNameList. LoadFont queues one load per index
 * in a SingleTask, so the fonts load one after another and FontList keeps the order of the index
 * list. IsInit turns true only after the last font arrives, so FontList may still be incomplete
 * when the constructor returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Language
{
	public Language(LanguageType type)
	{
		IsInit = false;
		FontList = new List<Font>();
		Type = type;
		switch (type)
		{
			case LanguageType.Japanese:
				// Japanese and English share fonts 0 and 1 and a spacing of 0.55; only Japanese
				// shows the logo.
				SetData(true, new List<int> { 0, 1 }, 0.55f);
				break;
			case LanguageType.English:
				SetData(false, new List<int> { 0, 1 }, 0.55f);
				break;
			case LanguageType.Chinese1:
				// Index 2 is listed twice, so FontList ends up with the same font twice, and the
				// second entry is served from the cache.
				SetData(false, new List<int> { 2, 2 }, 0.70f);
				break;
			case LanguageType.Chinese2:
				SetData(false, new List<int> { 2, 2 }, 0.70f);
				break;
		}
	}

	public LanguageType Type
	{
		get;
		private set;
	}

	public bool IsShowLogo
	{
		get;
		private set;
	}

	public List<Font> FontList
	{
		get;
		private set;
	}

	public bool IsInit
	{
		get;
		private set;
	}

	public float LineSpacing
	{
		get;
		private set;
	}

	private void SetData(bool isShowLogo, List<int> fontNumberList, float lineSpacing)
	{
		IsShowLogo = isShowLogo;
		LoadFont(fontNumberList);
		LineSpacing = lineSpacing;
	}

	public readonly List<string> fontNameList = new List<string>()
	{
		"fot-cookhandstd-r",
		"fot-tsukugopro-b",
		"sourcehansanssc-normal"
	};

	/// <summary>
	/// キャッシュ
	/// </summary>
	Dictionary<string, Font> cacheDictionary = new Dictionary<string, Font>();

	Font GetCache(string key)
	{
		if (cacheDictionary.ContainsKey(key))
		{
			return cacheDictionary[key];
		}

		return null;
	}

	void LoadFont(List<int> fontNumberList)
	{
		// スタックリスト
		SingleTask task = new SingleTask();

		// フォント読み込み
		for (var i = 0; i < fontNumberList.Count; i++)
		{
			// Copies the loop variable because the closure runs later, after the loop has moved
			// on.
			var index = i;
			task.Add(onEnded =>
			{
				var fontName = fontNameList[fontNumberList[index]];

				// Because the tasks run in sequence, a repeated font finds the entry that the
				// earlier task cached, e.g. the second 2 in the Chinese lists.
				var cash = GetCache(fontName);
				if (cash != null)
				{
					FontList.Add(cash);
					onEnded();
					return;
				}

				Action<Font> callback = fontData =>
				{
					FontList.Add(fontData);
					// キャッシュ
					cacheDictionary.Add(fontName, fontData);
					onEnded();
				};
				CoroutineHandler.StartStaticCoroutine(
					LoadAsset.LoadOnly<Font>(string.Empty, fontName, null, callback)
				);
			});
		}

		// タスクを開始する
		task.Play(() =>
		{
			IsInit = true;
		});
	}
}
