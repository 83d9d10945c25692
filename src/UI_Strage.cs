/*
 * Storage slot kept in step with StorageList[Index] every frame. It creates a sweets item when the
 * data has an ID above 0 and the cell is empty. It removes the item when the ID is 0 or below and
 * the cell is filled. Index comes from sibling order.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class UI_Strage : MonoBehaviour
{

    public int Index { get; private set; }
    /// <summary>
    /// Reads the cell directly, so it reflects what is shown, not the data.
    /// </summary>
    public bool IsEmpty { get { return this.Cell.GetItem() == null; } }

    private void Awake()
    {
        Index = transform.GetSiblingIndex();
    }

    [SerializeField]
    private DragAndDropCell Cell = null;
    private void Update()
    {
        // Slots beyond the list's length are left untouched.
        if (SingletonMonoBehaviour<TestGameController>.Instance.Data.StorageList.Count > this.Index)
        {
            SweetsData data = SingletonMonoBehaviour<TestGameController>.Instance.Data.StorageList[this.Index];
            if (data.ID > 0 && this.Cell.GetItem() == null)
            {
                SweetsObject Item = SingletonMonoBehaviour<BagManager>.Instance.CreateSweetsItem();
                // The item gets this slot's index and storage state. Passing false to SetParent
                // keeps its local layout, and the cell refreshes its item and background only
                // after it is parented.
                Item.SetParam(this.Index, SweetsObject.SweetsObjectState.STRAGE);
                Item.transform.SetParent(this.Cell.transform, false);
                Item.gameObject.SetActive(true);
                this.Cell.UpdateMyItem();
                this.Cell.UpdateBackgroundState();
            }
            else if (data.ID <= 0 && this.Cell.GetItem() != null)
            {
                Cell.RemoveItem();
            }
        }
    }
}
