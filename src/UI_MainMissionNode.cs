/*
 * Shows the weekly main mission text, rebuilt only when the mission ID differs from the cached
 * one, which starts at -1.
 */
using UnityEngine;

public class UI_MainMissionNode : MonoBehaviour {
	// テキスト.
	public SwitchingText Text;
	// 現在のメインミッションid.
	private int currentMainMissionID = -1;

	// フレーム.
	private void Update() {
		// データ取得.
		TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;

		// メインミッションを確認.
		if (data.CurrentWeeklyData != null && this.currentMainMissionID != data.CurrentWeeklyData.MainMissionID) {
			MainMissionMasterData.Param masterData = data.CurrentWeeklyData.MasterData;

			// (魔法使い：◯◯お菓子を◯◯個売る).
			SweetsData sweets = new SweetsData(TestMasterData.CookingMasterDataList.Find(x => x.ID == masterData.Sweets), 1);
			// The sweets name comes from wrapping the master entry with the matching ID in a
			// SweetsData of count 1.
			Text.Format("MAIN_MISSION", masterData.Option1, sweets.Name, masterData.Num);

			// 現在のメインミッションidを更新.
			this.currentMainMissionID = data.CurrentWeeklyData.MainMissionID;
		}
	}

	// テキストセット.
	public void SetText(string text) {
		Text.text = text;
	}
}
