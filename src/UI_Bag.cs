/*
 * Keeps one bag slot's on-screen item in step with the game data by checking it every frame. The
 * slot's position among its siblings picks the bag entry. A sweets item is created in the
 * drag-and-drop cell when that entry gains a positive ID and removed when the ID drops to zero or
 * below.
 */
using DG.Tweening;
using UnityEngine;

public class UI_Bag : MonoBehaviour
{
    [SerializeField]
    private DragAndDropCell Cell;

    public int Index { get; private set; }

    public bool IsEmpty
    {
        get { return Cell.GetItem() == null; }
    }

    void Awake()
    {
        Index = this.transform.GetSiblingIndex();
    }

	void Start ()
    {

    }
	
	void Update ()
    {
        TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;

        // Slots past the end of the bag list are left untouched.
        if(data.BagList.Count > Index)
        {
            SweetsData sData = data.BagList[Index];

            if(sData.ID > 0 && Cell.GetItem() == null)
            {
                SweetsObject item = SingletonMonoBehaviour<BagManager>.Instance.CreateSweetsItem();

                item.SetParam(Index, SweetsObject.SweetsObjectState.BAG);

                item.transform.SetParent(Cell.transform, false);
                item.gameObject.SetActive(true);

                Cell.UpdateMyItem();
                Cell.UpdateBackgroundState();
            }
            else if(sData.ID <= 0 && Cell.GetItem() != null)
            {
                Cell.RemoveItem();
            }
        }
    }

    public void ActRemoveGoods()
    {
    }
}
