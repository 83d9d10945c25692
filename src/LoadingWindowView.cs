/*
 * Manages one loading overlay through static calls. Show destroys any current instance, creates a
 * new one from Resources, registers its viewTop with UIManager, and fades it in. Hide chains two
 * steps through a SingleTask: CheckTime waits until at least 2 seconds have passed since Show, and
 * FadeOut then fades the overlay, unregisters it and destroys it. After that IsShow is cleared and
 * the caller's action runs. elapsedTime is static; Show resets it and Update advances it.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class LoadingWindowView : MonoBehaviour
{
	[SerializeField]
	SwitchingText loadingText;
	[SerializeField]
	Text priod0;
	[SerializeField]
	Text priod1;
	[SerializeField]
	Text priod2;

	public CanvasGroup CanvasGroup;
	[SerializeField]
	GameObject viewTop;

	static LoadingWindowView Instance = null;

	void Start()
	{
		// Keeps the overlay alive across scene loads.
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Static so that Show can reset it before the new instance exists.
	/// </summary>
	static float elapsedTime = 0;
	void Update()
	{
		viewTop.SetActive(true);
		elapsedTime += Time.deltaTime;
	}

	public static bool IsShow
	{
		get;
		private set;
	}

	public static void Show(Action onEnded = null)
	{
		elapsedTime = 0;

		if (Instance != null)
		{
			Destroy(Instance.gameObject);
			Instance = null;
		}

		var resources = Resources.Load<LoadingWindowView>("LoadingWindowView");
		Instance = Instantiate(resources);
		Instance.CanvasGroup.alpha = 0;
		Instance.gameObject.SetActive(true);

		if (UIManager.Instance != null)
		{
			UIManager.Instance.AddSelfToList(Instance.viewTop);
		}
		IsShow = true;
		Instance.FadeIn(onEnded);

	}

	/// <summary>
	/// Does nothing, and never calls action, when no overlay is showing.
	/// </summary>
	public static void Hide(Action action = null)
	{
		if (Instance != null)
		{
			SingleTask task = new SingleTask();

			task.Add(
				onEnded =>
				{
					Instance.CheckTime(onEnded);
				});

			task.Add(
				onEnded =>
				{
					Instance.FadeOut(onEnded);
				});

			task.Play(() =>
			{
				IsShow = false;
				if (action != null)
				{
					action();
				}
			});
		}
	}

	public void CheckTime(Action onEnded)
	{
		// Checked every frame; e.g. a Hide called 0.5 s after Show waits about 1.5 s more before
		// fading.
		this.UpdateAsObservable()
		.Where(_ => elapsedTime >= 2)
		.Take(1)
		.Subscribe(_ =>
		{
			onEnded();
		}).AddTo(this.gameObject);
	}

	public void FadeIn(Action onEnded)
	{
		var effecttime = 0.5f;
		// Scan adds up deltaTime, and TakeWhile completes on the first frame past 0.5 s, e.g. at
		// 0.25 s the alpha is 0.5. The completion handler then sets the alpha to exactly 1.
		this.UpdateAsObservable()
		.Select(_ => Time.deltaTime)
		.Scan((a, b) => a + b)
		.TakeWhile(t => t <= effecttime)
		.Subscribe(passedtime =>
		{
			CanvasGroup.alpha = (passedtime / effecttime);
		}, () =>
		{
			CanvasGroup.alpha = 1f;
			// おわり
			if (onEnded != null)
			{
				onEnded();
			}
		}).AddTo(this.gameObject);
	}

	public void FadeOut(Action onEnded)
	{
		var effecttime = 0.5f;
		this.UpdateAsObservable()
		.Select(_ => Time.deltaTime)
		.Scan((a, b) => a + b)
		.TakeWhile(t => t <= effecttime)
		.Subscribe(passedtime =>
		{
			CanvasGroup.alpha = 1f - (passedtime / effecttime);
		}, () =>
		{
			// The completion handler works on the static Instance, then clears it, so a later Show
			// starts fresh.
			CanvasGroup.alpha = 0;
			if (UIManager.Instance != null)
			{
				UIManager.Instance.RemoveSelfForList(Instance.viewTop);
			}
			Destroy(Instance.gameObject);
			Instance = null;
			onEnded();
		}).AddTo(this.gameObject);
	}
}
