using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 配下のセルにお菓子がドロップされたときにデータを入れ替える
/// The drop arrives from the cell as the message OnItemDrop; index is the cell's sibling index.
/// </summary>
public abstract class DragAndDrop_ControlUnit : MonoBehaviour
{
    private DragAndDropCell targetCell;

    void OnItemDrop(DragAndDropCell.DropEvent drop)
    {
        targetCell = drop.Cell;
        ReplaceData(drop.Cell.transform.GetSiblingIndex(), drop.Item.GetComponentInChildren<SweetsObject>());
        targetCell = null;
    }

    public abstract void ReplaceData(int index, SweetsObject obj);

    /// <summary>
    /// ドラッグした区画と list[index] を入れ替える。棚のコインは動かさない。
    /// Both cells then drop their item views, so the nodes build new ones bound to the new slots.
    /// </summary>
    public void ReplaceData(List<SweetsData> list, int index, SweetsObject obj)
    {
        TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        List<SweetsData> from = obj.State == SweetsObject.SweetsObjectState.BAG ? data.BagList
            : obj.State == SweetsObject.SweetsObjectState.SHOP ? data.GoodsList : data.StorageList;
        if (from[obj.Index].ID == TestGameData.COIN_ID || list[index].ID == TestGameData.COIN_ID)
        {
            return;
        }

        SweetsData dragged = from[obj.Index];
        from[obj.Index] = list[index];
        list[index] = dragged;

        obj.GetComponentInParent<DragAndDropCell>().RemoveItem();
        if (targetCell != null)
        {
            targetCell.RemoveItem();
        }
    }
}
