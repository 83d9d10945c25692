/*
 * Picks the game language once from the language Steam reports: "japanese" becomes Japanese,
 * "schinese" becomes Chinese1, and any other value becomes English. The raw Steam string is kept,
 * and IsInit makes later calls return at once.
 */
using UnityEngine;
using Steamworks;

public static class LanguageInfo
{
	public static void SetLanguage()
	{
		// 初期化済みなら早期リターンする
		if (IsInit == true)
		{
			return;
		}

		string language = SteamApps.GetCurrentGameLanguage();
		// 言語を設定
		if (language.Equals("japanese"))
		{
			Language = new Language(LanguageType.Japanese);
		}
		else if (language.Equals("schinese"))
		{
			Language = new Language(LanguageType.Chinese1);
		}
		else
		{
			Language = new Language(LanguageType.English);
		}
		
		SteamLanguage = language;
		IsInit = true;
	}

	/// <summary>
	/// This English instance is built when the class first loads, so its fonts start loading even
	/// before SetLanguage runs.
	/// </summary>
	public static Language Language = new Language(LanguageType.English);
	public static bool IsInit = false;
	public static string SteamLanguage = string.Empty;
}
