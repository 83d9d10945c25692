/*
 * Singleton front for the storage screen. It keeps the storage cursor Index, opens and closes the
 * window while pausing the game, forwards per-frame checks and bulk moves to StrageManager, and
 * swaps one storage entry with the bag entry selected in Wrap_BagManager.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class Wrap_StrageManager : SingletonMonoBehaviour<Wrap_StrageManager>
{
	[SerializeField]
	private StrageManager strageManager;
	[SerializeField]
	private StrageWindow strageWindow;
	[SerializeField]
	public int Index = 0;

	/// <summary>
	/// Change Index
	/// </summary>
	/// <param name="addNumber"></param>
	public void ChangeIndex(int addNumber)
	{
		// Keeps Index within the current storage size. For example, with 10 slots, Index 8 plus 5
		// clamps to 9.
		Index = Mathf.Clamp(Index + addNumber, 0, SingletonMonoBehaviour<TestGameController>.Instance.Data.AmountStrage() - 1);
	}

	private void Update()
	{
		strageManager.CheckStrage();
	}

	/// <summary>
	/// show strage window
	/// </summary>
	public void ShowHide(bool isShow)
	{
		if (isShow)
		{
			// The bag and sub-mission panels are hidden before the pause starts. The pause uses
			// 0.5 here, while the search window passes 0.
			SingletonMonoBehaviour<MenuFrontUI>.Instance.ShowHideBag(false);
			SingletonMonoBehaviour<MenuFrontUI>.Instance.ShowHideSubMission(false);
			SingletonMonoBehaviour<PauseManager>.Instance.StartPause(null, 0.5f);

		}
		else
		{
			SingletonMonoBehaviour<PauseManager>.Instance.EndPause();
		}
		strageWindow.GetComponent<Animator>().SetBool("Active", isShow);
	}

	public void SetAllStrage()
	{
		strageManager.SetAllStrage();
	}

	public void MoveAllStrage()
	{
		strageManager.MoveAllStrage();
	}

	public void ReplaceStrage()
	{
		// Swaps both ways through a held copy, using this cursor for storage and
		// Wrap_BagManager.Index for the bag.
		SweetsData storageData = SingletonMonoBehaviour<TestGameController>.Instance.Data.StorageList[Index];
		SweetsData bagData = SingletonMonoBehaviour<TestGameController>.Instance.Data.BagList[SingletonMonoBehaviour<Wrap_BagManager>.Instance.Index];
		SingletonMonoBehaviour<TestGameController>.Instance.Data.StorageList[Index] = bagData;
		SingletonMonoBehaviour<TestGameController>.Instance.Data.BagList[SingletonMonoBehaviour<Wrap_BagManager>.Instance.Index] = storageData;
	}
}
