/*
 * Shows one customer request card bound by sibling index to the mission list entry at that
 * position. A change in the mission count shows or hides the card and refreshes it. Each change of
 * the game time total refreshes the creature picture, the sweets pictures and the remaining-time
 * text. Cards past the end of the list skip the refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class UI_SubMission : MonoBehaviour {
	public int Index { get; private set; }

	[SerializeField] private GameObject viewTop;

	[SerializeField] private Image creature = null;
	[SerializeField] private List<Image> sweetsList = new List<Image>();
	[SerializeField] private SwitchingText time = null;

	// ロード時.
	private void Awake() {
		// インデックス取得.
		Index = this.transform.GetSiblingIndex();
	}

	// 初期化.
	private void Start() {
		// 依頼数を確認.
		this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.MissionList.Count).Subscribe(x => {
			// セルの表示非表示を制御.
			this.ChangeActive(x);

			// データセット.
			this.SetData();

			// 制限時間をセット.
			this.SetLimitTime();
		}).AddTo(this.gameObject);

		// 時間の経過のを確認.
		this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.Total).Subscribe(x => {
			// データセット.
			this.SetData();

			// 制限時間をセット.
			this.SetLimitTime();
		}).AddTo(this.gameObject);
	}

	// セルの表示非表示を制御.
	private void ChangeActive(int missionCount) {
		// With 2 missions, the cards at index 0 and 1 show and the card at index 2 hides.
		if (missionCount <= Index) {
			// セル非表示.
			viewTop.gameObject.SetActive(false);
		} else {
			// セル表示.
			viewTop.gameObject.SetActive(true);
		}
	}

	// データセット.
	private void SetData() {
		// ミューテックス.
		if (SingletonMonoBehaviour<TestGameController>.Instance.Data.MissionList.Count <= Index) {
			return;
		}

		// 依頼データ取得.
		MissionData data = SingletonMonoBehaviour<TestGameController>.Instance.Data.MissionList[this.Index];

		// 画像非表示リセット.
		foreach (var sweets in sweetsList) {
			// Every sweets picture is hidden first so that pictures from an earlier mission do not
			// linger.
			sweets.gameObject.SetActive(false);
		}

		// 画像設定.
		creature.sprite = TestMasterData.GetCreatureSprite(data.CreatureID);

		// Pictures are filled by position and non-positive IDs are skipped, so sweetsList needs at
		// least as many entries as the mission's sweets ID list.
		for (int i = 0; i < data.SweetsIDList.Count; i++) {
			// ミューテックス.
			if (data.SweetsIDList[i] <= 0) { continue; }

			// スイーツ画像設定.
			this.sweetsList[i].sprite = TestMasterData.GetSweetsSprite(data.SweetsIDList[i]);
			this.sweetsList[i].gameObject.SetActive(true);
		}
	}

	// 制限時間をセット.
	private void SetLimitTime() {
		// ミューテックス.
		if (SingletonMonoBehaviour<TestGameController>.Instance.Data.MissionList.Count <= Index) {
			return;
		}

		// 依頼データ取得.
		MissionData data = SingletonMonoBehaviour<TestGameController>.Instance.Data.MissionList[this.Index];

		// 時間表示.
		this.time.Format("SUBMISSION_TIME_UI", data.Limit.Hour);
	}
}
