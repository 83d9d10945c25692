/*
 * Unlocks three collection achievements from the game controller's saved data. Each subscription
 * made in Start polls the Count of one list every frame. When that count changes and no load is in
 * progress, it is compared with the size of the matching master data list, and the achievement is
 * unlocked once the count is reached.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class AchievementChecker : MonoBehaviour {

	private void Start() {
		gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.SweetsMemoryList.Count)
			.Subscribe(x => {
			// Changes seen while IsLoading is true are ignored, and a later change is needed
			// before the count is checked again.
			if (SingletonMonoBehaviour<TestGameController>.Instance.IsLoading == false) {
				int Sweetsmax = TestMasterData.CookingMasterDataList.Count;
				// The test is >= rather than ==, so with 10 master recipes a count of 10 or more
				// unlocks it, and SetAchievement is called again on each later change.
				if ( SingletonMonoBehaviour<TestGameController>.Instance.Data.SweetsMemoryList.Count >= Sweetsmax) {
					AchievementManager.Instance.SetAchievement(Achievement.ACH_MAKE_ALLSWEETS);
				}
			}
		}).AddTo(gameObject);

		gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.EventDataList.Count)
			.Subscribe(x => {
			if (SingletonMonoBehaviour<TestGameController>.Instance.IsLoading == false) {
				int Eventmax = TestMasterData.EventMasterDataList.Count;
				if ( SingletonMonoBehaviour<TestGameController>.Instance.Data.EventDataList.Count >= Eventmax) {
					AchievementManager.Instance.SetAchievement(Achievement.ACH_READ_SCENARIOALL);
				}
			}
		}).AddTo(gameObject);

		gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.ItemList.Count)
			.Subscribe(x => {
			if (SingletonMonoBehaviour<TestGameController>.Instance.IsLoading == false) {
				int Itemmax = TestMasterData.ItemMasterDataList.Count;
				if ( SingletonMonoBehaviour<TestGameController>.Instance.Data.ItemList.Count >= Itemmax) {
					AchievementManager.Instance.SetAchievement(Achievement.ACH_BUY_ALLITEM);
				}
			}
		}).AddTo(gameObject);

		
	}
}
