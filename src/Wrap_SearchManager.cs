/*
 * Singleton that coordinates searching. It holds the selected spot, counts the unlocked spots, and
 * sequences the window's show and hide steps with SingleTask. Entering the Garden room resets the
 * spot to 0 and opens the window. ActSearching closes the window, plays the search effect for
 * SpotNumber, adds search experience, and reopens the window while Hp is above 0. When the main
 * missions are all cleared, one extra spot beyond the unlocked ones becomes selectable. Searching
 * that last spot starts the true-end adventure instead.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;

public class Wrap_SearchManager : SingletonMonoBehaviour<Wrap_SearchManager>
{
	[SerializeField]
	private SearchManager searchManager;
	public int SpotNumber = 0;
	[SerializeField]
	private SearchSpotWindow searchSpotWindow;

	/// <summary>
	/// Change SpotNumber
	/// </summary>
	/// <param name="addNumber"></param>
	public void ChangeSpotNumber(int addNumber)
	{
		int maxNumber = GetActiveSpotNumber();
		// The extra true-end slot can be reached only when stepping forward with the condition
		// met. For example, 4 base spots plus 2 maps give indices 0–5, and 0–6 after all main
		// missions are cleared.
		int clampMax = addNumber > 0 && CheckTrueEndCondition() ? maxNumber : maxNumber - 1;
		SpotNumber = Mathf.Clamp(SpotNumber + addNumber, 0, clampMax);
	}

	/// <summary>
	/// is spot number min / max
	/// </summary>
	/// <returns></returns>
	public bool IsSpotNumberMin { get { return SpotNumber <= 0; } }
	public bool IsSpotNumberMax
	{
		get
		{
			int amountSpot = GetActiveSpotNumber();
			if (CheckTrueEndCondition()) { amountSpot++; }
			// Counts the same extra slot as ChangeSpotNumber, so the max flag matches where the
			// clamp stops.
			return SpotNumber >= amountSpot - 1;
		}
	}

	/// <summary>
	/// Get Active spot amount
	/// </summary>
	public int GetActiveSpotNumber()
	{
		// Four spots are always open, and each map item owned (ItemData.MAP + i) adds one more.
		const int firstSpotNumber = 4;
		int amount = firstSpotNumber;
		for (int i = 0; i < ItemData.MAX_MAP; i++)
		{
			if (SingletonMonoBehaviour<TestGameController>.Instance.Data.ContainsItem(ItemData.MAP + i))
			{
				amount++;
			}
		}

		return amount;
	}

	/// <summary>
	/// Do Can True end
	/// </summary>
	/// <returns></returns>
	public bool CheckTrueEndCondition()
	{
		return SingletonMonoBehaviour<TestGameController>.Instance.Data.CheckMainMissionAllClear();
	}

	/// <summary>
	/// Get ToolItemNumber
	/// </summary>
	/// <returns></returns>
	public int GetToolItemNumber()
	{
		int number = 0;
		// Counts the owned tool items SEARCHTOOL + 0 to 3, giving a result from 0 to 4.
		for (int i = 0; i < 4; i++)
		{
			if (SingletonMonoBehaviour<TestGameController>.Instance.Data.ContainsItem(ItemData.SEARCHTOOL + i))
			{
				number++;
			}
		}

		return number;
	}

	private void Start()
	{
		searchManager.OpenAllSpot();

		//当然やるけどガーデン時限定で
		this.gameObject.ObserveEveryValueChanged(x => SingletonMonoBehaviour<TestGameController>.Instance.Data.NowRoom).Subscribe(x =>
		{
			if (x == RoomType.Garden)
			{
				SpotNumber = 0;
				Show();
			}
		}).AddTo(this.gameObject);
	}

	private void Update()
	{
		searchManager.CheckMap();
	}

	/// <summary>
	/// Show search window
	/// </summary>
	public void Show()
	{
		// Every step hands onEnded on to the call that finishes it. The bag step has nothing to
		// wait for, so it invokes onEnded itself.
		SingleTask task = new SingleTask();
		task.Add((onEnded) => {
			SingletonMonoBehaviour<SearchEffectManager>.Instance.ShowEffectCharacter(true, onEnded);
		});
		// Outside the tutorial, the patissier is moved to x = -3.5 and turned before the window
		// opens.
		if(SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial == false)
		{
			task.Add((onEnded) =>
			{
				SingletonMonoBehaviour<PatissierManager>.Instance.SetXPosition(-3.5f, onEnded);
			});
			task.Add((onEnded) =>
			{
				SingletonMonoBehaviour<PatissierManager>.Instance.SetRotation(false, onEnded);
			});
		}
		task.Add((onEnded) =>
		{
			SingletonMonoBehaviour<MenuFrontUI>.Instance.ShowHideBag(true);
			onEnded.Invoke();
		});
		task.Add((onEnded) =>
		{
			SingletonMonoBehaviour<AdventureManager>.Instance.WaitMakeTutorialPanel(onEnded);
		});
		task.Play(() =>
		{
			searchSpotWindow.GetComponent<Animator>().SetBool("Active", true);
			// The guard object is hidden only after the open animation reports that it has
			// finished.
			searchSpotWindow.GetComponent<AnimationChecker>().FinishedAction = () => { searchSpotWindow.GurdObjectShowHide(false); };
			SingletonMonoBehaviour<PauseManager>.Instance.StartPause(new List<GameObject> { this.gameObject }, 0f);
		});
	}

	/// <summary>
	/// Hide search window
	/// </summary>
	public void Hide(System.Action onEnded)
	{
		searchSpotWindow.GetComponent<Animator>().SetBool("Active", false);
		SingletonMonoBehaviour<PauseManager>.Instance.EndPause();
		// Replaces the open callback, so onEnded runs once the close animation finishes.
		searchSpotWindow.GetComponent<AnimationChecker>().FinishedAction = () => { onEnded(); };
	}

	/// <summary>
	/// play search action
	/// </summary>
	public void ActSearching(System.Action finishedAction)
	{
		// When the true end starts, finishedAction is called at once while the ending sequence
		// keeps running.
		if (CheckTrueEnd()) { finishedAction.Invoke(); return; }

		// The guard stays up for the whole sequence. Each branch below hides it again.
		searchSpotWindow.GurdObjectShowHide(true);

		if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial) { SingletonMonoBehaviour<AdventureManager>.Instance.DeleteTutorialPanel(); }
		SingleTask task = new SingleTask();
		task.Add((onEnded) =>
		{
			Hide(onEnded);
		});
		task.Add((onEnded) =>
		{
			if(SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
			{
				SingletonMonoBehaviour<AdventureManager>.Instance.MaskOnOff(false);
				SingletonMonoBehaviour<AdventureManager>.Instance.ClickBlockOnOff(true);
			}
			SingletonMonoBehaviour<SearchEffectManager>.Instance.ShowEffect_Search(SpotNumber, onEnded);
		});
		task.Play(() =>
		{
			// Experience is added only after the search effect has finished, at 1 for the current
			// spot.
			SingletonMonoBehaviour<TestGameController>.Instance.Data.AddSearchExp(SpotNumber, 1f);

			//Tutorial finish touch
			if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
			{
				SingletonMonoBehaviour<MenuFrontUI>.Instance.ShowHideBag(false);
				SingletonMonoBehaviour<AdventureManager>.Instance.NextTutorial();

				// Waits for the first frame in which the fade mode is FadeOut. First() then ends
				// the subscription, so the cleanup and finishedAction run once.
				this.UpdateAsObservable()
					.Where(_ => SingletonMonoBehaviour<FadeManager>.Instance.Mode == FadeMode.FadeOut)
					.First()
					.Subscribe(_ =>
					{
						SingletonMonoBehaviour<AdventureManager>.Instance.MaskOnOff(true);
						SingletonMonoBehaviour<AdventureManager>.Instance.ClickBlockOnOff(false);
						SingletonMonoBehaviour<SearchEffectManager>.Instance.ShowEffectCharacter(false, null);
						searchSpotWindow.GurdObjectShowHide(false);
						finishedAction.Invoke();
					})
					.AddTo(this.gameObject);

			}
			else	//Normal
			{
				// With Hp at 0 or below, the window is not reopened, and the guard and bag are
				// hidden instead.
				if (SingletonMonoBehaviour<TestGameController>.Instance.Data.Hp > 0) { Show(); }
				else { searchSpotWindow.GurdObjectShowHide(false); SingletonMonoBehaviour<MenuFrontUI>.Instance.ShowHideBag(false); }
				finishedAction.Invoke();
			}
		});
	}

	/// <summary>
	/// check and start true end
	/// </summary>
	private bool CheckTrueEnd()
	{
		// The true end fires only on the window's last spot index, GetMaxSpotNumber() - 1, and
		// only once all main missions are cleared.
		if (CheckTrueEndCondition() && SpotNumber == searchSpotWindow.GetMaxSpotNumber() - 1)
		{
			SingleTask task = new SingleTask();
			task.Add((onEnded) =>
			{
				SingletonMonoBehaviour<Wrap_SearchManager>.Instance.Hide(onEnded);
			});
			task.Add((onEnded) =>
			{
				SingletonMonoBehaviour<MenuFrontUI>.Instance.ShowHideBag(false);
				onEnded.Invoke();
			});
			task.Add((onEnded) =>
			{
				SingletonMonoBehaviour<SearchEffectManager>.Instance.ShowEffectCharacter(false, onEnded);
			});
			task.Play(() =>
			{
				//load true end prologue
				SingletonMonoBehaviour<AdventureManager>.Instance.StartAdventure(TestGameData.TRUEEND_EVENT_ID);
				//true end save
				SingletonMonoBehaviour<TestGameController>.Instance.SaveTrueEndClear();
			});
			return true;
		}
		else { return false; }
	}
}
