/*
 * Keeps one storage shelf slot in step with the storage list entry at its sibling index. It spawns
 * a SweetsObject in the STRAGE state into the cell for a positive ID and removes it when the entry
 * empties. The slot deactivates itself once its index reaches the storage amount. Its selection
 * frame follows the storage manager's index under controller operation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

// 倉庫の棚ノードを管理するクラス.
public class UI_StrageNode : MonoBehaviour {
	private int index = 0;
	
	[SerializeField] private DragAndDropCell Cell = null;
	// 選択中の画像.
	[SerializeField] private Image selectedImage = null;

	// 空か.
	public bool IsEmpty {
		get { return this.Cell.GetItem() == null; }
	}

	// ロード時.
	protected void Awake() {
		// 自身のインデックスを取得.
		this.index = this.transform.GetSiblingIndex();
	}

	private void Start() {
		this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<Wrap_StrageManager>.Instance.Index).Subscribe(x => {
			this.selectedImage.gameObject.SetActive(SingletonMonoBehaviour<OperationManager>.Instance.Operation == Operation.Controller && this.index == x);
		}).AddTo(this.gameObject);

		this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.AmountStrage()).Subscribe(x => {
			// With an amount of 4, slots 0 to 3 stay active and slot 4 onward are hidden.
			this.gameObject.SetActive(this.index < x);
		}).AddTo(this.gameObject);

		this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<OperationManager>.Instance.Operation).Subscribe(x => {
			this.selectedImage.gameObject.SetActive(x == Operation.Controller && this.index == SingletonMonoBehaviour<Wrap_StrageManager>.Instance.Index);
		}).AddTo(this.gameObject);
	}

	// フレーム.
	private void Update() {
		// Slots past the end of the storage list are left untouched.
		if (SingletonMonoBehaviour<TestGameController>.Instance.Data.StorageList.Count > this.index) {
			// アイテム取得.
			SweetsData sweets = SingletonMonoBehaviour<TestGameController>.Instance.Data.StorageList[this.index];

			// 子供にアイテムがなかったら.
			if (sweets.ID > 0 && this.Cell.GetItem() == null) {
				// アイテム生成.
				SweetsObject item = SingletonMonoBehaviour<Wrap_BagManager>.Instance.CreateSweetsItem();

				// パラメータセット.
				item.SetParam(this.index, SweetsObject.SweetsObjectState.STRAGE);

				// アイテムの親を自身のセルに設定.
				item.transform.SetParent(this.Cell.transform, false);

				item.gameObject.SetActive(true);

				// セル更新.
				this.Cell.UpdateMyItem();

				// 自身の背景の状態更新.
				this.Cell.UpdateBackgroundState();
			} else if (sweets.ID <= 0 && this.Cell.GetItem() != null) {
				// セルのアイテム削除.
				this.Cell.RemoveItem();
			}
		}
	}
}
