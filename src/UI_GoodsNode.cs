/*
 * Keeps one shop shelf slot in step with the goods list entry at its own sibling index. Each frame
 * it shows a coin button for the coin ID and refreshes the price label. It spawns a SweetsObject
 * into its drag-and-drop cell when the entry holds goods and removes it when the entry is emptied.
 * A selection frame follows the goods manager's cursor under controller operation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

// 商品棚の棚ノードを管理するクラス.
public class UI_GoodsNode : MonoBehaviour {
	private int index = 0;
	
	[SerializeField] private DragAndDropCell Cell = null;
	[SerializeField] private Button Button = null;
	[SerializeField] private Text Text = null;
	private int currentPrice;
	// 選択中の画像.
	[SerializeField] private Image selectedImage = null;

	// 空か.
	public bool IsEmpty {
		get { return this.Cell.GetItem() == null; }
	}

	// ロード時.
	private void Awake() {
		// 自身のインデックスを取得.
		this.index = this.transform.GetSiblingIndex();
	}

	private void Start() {
		// Two subscriptions are needed because either the cursor index or the operation mode can
		// change, and each recomputes the same condition.
		this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<Wrap_GoodsManager>.Instance.Index).Subscribe(x => {
			this.selectedImage.gameObject.SetActive(SingletonMonoBehaviour<OperationManager>.Instance.Operation == Operation.Controller && this.index == x);
		}).AddTo(this.gameObject);

		this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<OperationManager>.Instance.Operation).Subscribe(x => {
			// The selection frame is shown only under controller operation.
			this.selectedImage.gameObject.SetActive(x == Operation.Controller && this.index == SingletonMonoBehaviour<Wrap_GoodsManager>.Instance.Index);
		}).AddTo(this.gameObject);
	}

	// フレーム.
	private void Update() {
		// データ取得.
		TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;

		// ミューテックス.
		if (data.GoodsList.Count <= this.index) {
			// Slots beyond the list's length are left as they are.
			return;
		}

		// 商品データ取得.
		SweetsData goods = data.GoodsList[this.index];

		// コインボタン有効化.
		this.Button.gameObject.SetActive(goods.ID == TestGameData.COIN_ID);

		// テキスト値変更.
		if (this.currentPrice != goods.Price) {
			// The label is rewritten only when the price differs from the cached value.
			this.Text.text = string.Empty + goods.Price;
			this.currentPrice = goods.Price;
		}

		// 子供にアイテムがなかったら.
		if (goods.ID > 0 && this.Cell.GetItem() == null) {
			// アイテム生成.
			SweetsObject item = SingletonMonoBehaviour<Wrap_BagManager>.Instance.CreateSweetsItem();

			// パラメータ-セット.
			item.SetParam(this.index, SweetsObject.SweetsObjectState.SHOP);

			// アイテムの親を自身のセルに設定.
			item.transform.SetParent(this.Cell.transform, false);

			item.gameObject.SetActive(true);

			// セル-更新.
			this.Cell.UpdateMyItem();

			// 自信の背景の状態更新.
			this.Cell.UpdateBackgroundState();

			#region チュートリアル.
			// During the tutorial, placing an item removes the tutorial panel, hides the goods
			// shelf through a task, and passes NextTutorial as the Play callback.
			if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial) {
				SingletonMonoBehaviour<AdventureManager>.Instance.DeleteTutorialPanel();

				SingleTask task = new SingleTask();
				task.Add(onEnded => {
					SingletonMonoBehaviour<Wrap_GoodsManager>.Instance.ShowHide(false, onEnded);
				});
				task.Play(() => {
					SingletonMonoBehaviour<AdventureManager>.Instance.NextTutorial();
				});
			} 
			#endregion
		} else if (goods.ID <= 0 && this.Cell.GetItem() != null) {
			// セルのアイテム削除.
			this.Cell.RemoveItem();
		}
	}

	// コインクリック.
	public void TapCoin() {
		// コイン化.
		SingletonMonoBehaviour<Wrap_GoodsManager>.Instance.AddCoin(this.index);
	}
}
