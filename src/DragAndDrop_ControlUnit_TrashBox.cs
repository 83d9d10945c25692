/*
 * Handles a drop onto the trash box as a deletion: the dropped item's state picks which game data
 * list (bag, shop or storage) loses its entry, at the item's own index.
 */
using UnityEngine;
using UnityEngine.Analytics;
using DG.Tweening;
using System;

public class DragAndDrop_ControlUnit_TrashBox : DragAndDrop_ControlUnit
{
    [SerializeField]
    private DragAndDropCell Cell;

    public override void ReplaceData(int index, SweetsObject obj)
    {
        // Items in any other state fall through the switch, and nothing is deleted.
        switch(obj.State)
        {
            case SweetsObject.SweetsObjectState.BAG:
                SingletonMonoBehaviour<TestGameController>.Instance.Data.DeleteBag(obj.Index);
                break;
            case SweetsObject.SweetsObjectState.SHOP:
                SingletonMonoBehaviour<TestGameController>.Instance.Data.DeleteGoods(obj.Index);
                break;
            case SweetsObject.SweetsObjectState.STRAGE:
                SingletonMonoBehaviour<TestGameController>.Instance.Data.DeleteStorage(obj.Index);
                break;
        }
    }
}
