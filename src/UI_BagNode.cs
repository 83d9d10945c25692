/*
 * Keeps one slot of the bag UI in step with the game data. Every frame it compares the bag entry
 * at its own index with whether its DragAndDropCell holds an item. It creates a sweets object when
 * the data has an item and the cell is empty, and removes the cell's item when the data entry is
 * empty. A selection cursor is shown only while controller mode is active and the bag manager's
 * selected index equals this slot's index.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// 鞄の一区画
/// </summary>
public class UI_BagNode : MonoBehaviour {

    /// <summary>自身が何個目の区画か</summary>
    int index;

    /// <summary>表示用アイテムセル</summary>
    [SerializeField]
    DragAndDropCell Cell;

	/// <summary>選択カーソル画像</summary>
	[SerializeField]
    Image selectedImage;

    // Use this for initialization
    void Awake () {
        // A node's slot number is its position among its siblings, so reordering the nodes in the
        // hierarchy changes which bag slot each one shows.
        index = transform.GetSiblingIndex();
    }

    /// <summary>区画が空かどうか</summary>
    public bool IsEmpty
    {
        get
        {
            return Cell.GetItem() == null;
        }
    }

    void Start()
    {
        selectedImage.gameObject.SetActive(false);

        // 選択区画が変わったときの処理
        this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<Wrap_BagManager>.Instance.Index).Subscribe(x =>
        {
            // Outside controller mode the cursor is left as it is; the mode observer below is what
            // hides it when the mode changes.
            if (SingletonMonoBehaviour<OperationManager>.Instance.Operation == Operation.Controller)
            {
                selectedImage.gameObject.SetActive((index == x));
            }

        }).AddTo(this.gameObject);

        // 操作モードが変更されたときの処理
        this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<OperationManager>.Instance.Operation).Subscribe(x =>
        {
            selectedImage.gameObject.SetActive(x == Operation.Controller && (index == SingletonMonoBehaviour<Wrap_BagManager>.Instance.Index));

        }).AddTo(this.gameObject);
    }

    void Update()
    {
        // 区画の変化に追従させる
        TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        // Indices past the end of BagList leave the cell untouched.
        if (data.BagList.Count > index)
        {
            // アイテムが指定区画に存在するかどうか
            SweetsData bagData = data.BagList[index];
            // An ID of 0 or below marks an empty entry. For example, ID 5 with an empty cell
            // creates an item bound to this index, while ID 0 with an item still in the cell
            // removes it.
            if (bagData.ID > 0 && Cell.GetItem() == null)
            {
                // アイテムを作成
                SweetsObject obj = SingletonMonoBehaviour<Wrap_BagManager>.Instance.CreateSweetsItem();
                obj.SetParam(index, SweetsObject.SweetsObjectState.BAG);
                obj.transform.SetParent(Cell.transform, false);
                obj.gameObject.SetActive(true);
                Cell.UpdateMyItem();
                Cell.UpdateBackgroundState();
            }
            else if (bagData.ID <= 0 && Cell.GetItem() != null)
            {
                // アイテムが指定区画に存在しない場合でUI側にアイテムが存在したらアイテムを削除
                Cell.RemoveItem();
            }
        }
    }
}
