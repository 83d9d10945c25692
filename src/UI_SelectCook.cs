/*
 * Drives one cooking button tied by sibling index to the same position in the cooking master list.
 * A change in total nuts runs CheckMaterial, which greys the picture when ingredients fall short.
 * A change in total cook counts or in cooking level runs CheckCanCook, which decides whether the
 * recipe is hidden, locked behind a question mark or usable, and exposes the result as IsShow and
 * CanMake.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

// 料理を選択する際のボタンの制御.
public class UI_SelectCook : MonoBehaviour {
	private int index = 0;
	
	// 選択中の画像.
	[SerializeField] private Image selectedImage = null;
	// 料理画像.
	private Image image = null;
	// ボタン.
	private Button button = null;
	// ?のテキスト.
	[SerializeField] private SwitchingText questionText = null;

	// 初期化.
	private void Start() {
		image = this.GetComponent<Image>();
		button = this.GetComponent<Button>();

		index = this.transform.GetSiblingIndex();

		// 画像設定.
		SetSweetsImage();

		// This handler shows the frame on an index match alone, while the operation handler below
		// also requires controller operation; whichever fires later sets the frame.
		this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<Wrap_CookingManager>.Instance.Index).Subscribe(x => {
			this.selectedImage.gameObject.SetActive(this.index == x);
		}).AddTo(this.gameObject);

		this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<OperationManager>.Instance.Operation).Subscribe(x => {
			this.selectedImage.gameObject.SetActive(x == Operation.Controller && this.index == SingletonMonoBehaviour<Wrap_CookingManager>.Instance.Index);
		}).AddTo(this.gameObject);

		// ナッツが増減した際に素材が足りているかチェック.
		this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.NutList.Sum()).Subscribe(x => {
			this.CheckMaterial();
		}).AddTo(this.gameObject);

		// クッキングカウントが増減した際に起動可能化チェック.
		this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.CookCountList.Sum()).Subscribe(x => {
			this.CheckCanCook();
		}).AddTo(this.gameObject);

		// クッキングランクの増減を確認.
		this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.CookingLv).Subscribe(x => {
			this.CheckCanCook();
		}).AddTo(this.gameObject);
	}

	// 画像設定.
	private void SetSweetsImage() {
		// クッキングデータ取得.
		CookingMasterData.Param cookingData = TestMasterData.CookingMasterDataList[index];

		// 画像設定.
		this.image.sprite = TestMasterData.GetSweetsSprite(cookingData.ID);
	}

	// 料理が可能か.
	public bool CanMake {
		get; private set;
	}

	// ボタン表示チェック.
	public bool IsShow {
		get; private set;
	}

	// 起動可能かチェック.
	private void CheckCanCook() {
		// クッキングデータ取得.
		CookingMasterData.Param cookingData = TestMasterData.CookingMasterDataList[index];

		// 起動可能かのフラグ
		bool canMake = true;	

		// クッキング発生率ゼロの場合.
		if (SingletonMonoBehaviour<TestGameController>.Instance.Data.GetCookingRate(cookingData) <= 0f) {
			// クッキング不可.
			canMake = false;

			// ?は出さない.
			questionText.gameObject.SetActive(false);

			// A zero rate also disables the picture and button below, leaving nothing shown.
			this.IsShow = false;
		} else {
			// クッキング前提条件が存在しない場合.
			if (cookingData.TriggerID < 0) {
				// Otherwise cook counts are indexed in parallel with the master list, so the
				// trigger recipe's ID must exist there. For example, a TriggerCount of 3 with 2
				// cooks of the trigger gives false, which shows the question mark.
				canMake = true;
			} else {
				// クッキングデータのインデックスを取得.
				int triggerItemIndex = TestMasterData.CookingMasterDataList.FindIndex(x => x.ID == cookingData.TriggerID);
				// クッキングカウント.
				canMake = SingletonMonoBehaviour<TestGameController>.Instance.Data.CookCountList[triggerItemIndex] >= cookingData.TriggerCount;
			}

			// 起動可能かどうかで?の表示非表示を設定.
			questionText.gameObject.SetActive(!canMake);

			this.IsShow = true;
		}

		// 起動可能かどうかを代入.
		CanMake = canMake;

		// イメージとボタンのフラグ変更.
		this.image.enabled = canMake;
		// A disabled Image is not drawn and a disabled Button ignores clicks.
		this.button.enabled = canMake;
	}

	// 素材が足りているかチェック.
	private void CheckMaterial() {
		// クッキングデータ取得.
		CookingMasterData.Param cookingData = TestMasterData.CookingMasterDataList[index];

		// 素材が足りているかのフラグ.
		bool isHave = true;

		// Nuts are compared by position. For example, a recipe using [2,0,1] against a stock of
		// [3,0,0] fails at the third nut and turns grey.
		for (int i = 0; i < cookingData.UseNutList.Count; i++) {
			// ナッツが足りているかのフラグ.
			bool isShort = cookingData.UseNutList[i] > SingletonMonoBehaviour<TestGameController>.Instance.Data.NutList[i]
							|| cookingData.UseNutList[i] > SingletonMonoBehaviour<TestGameController>.Instance.Data.NutList[i];

			// ナッツが足りていない場合.
			if (isShort) {
				// 素材が足りていないか.
				isHave = false;

				break;
			}
		}

		// 素材が足りていない場合.
		this.image.color = isHave ?
			new Color(1f, 1f, 1f, 1f) :
			new Color(0.463f, 0.463f, 0.463f, 1f);
	}
}
