/*
 * Keeps one shop slot in step with the game data's goods list by checking it every frame. The
 * slot's sibling index picks the entry. The entry's price is written to the label when it changes.
 * A positive ID creates a sweets item in the drag-and-drop cell, and a non-positive ID removes it.
 * A coin button shows only for the coin ID and adds a coin through the goods manager.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_Goods : MonoBehaviour
{
    [SerializeField]
    private DragAndDropCell Cell;
    [SerializeField]
    private Button Button;
    [SerializeField]
    private Text Text;

    public int Index { get; private set; }

    public bool IsEmpty
    {
        get { return Cell.GetItem() == null; }
    }

    int currentPrice = 0;

    void Awake()
    {
        Index = this.transform.GetSiblingIndex();
    }

    void Update()
    {
        TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;

        if (data.GoodsList.Count <= Index)
        {
            return;
        }

        SweetsData sData = data.GoodsList[Index];

        Button.gameObject.SetActive( sData.ID == TestGameData.COIN_ID );

        if (currentPrice != sData.Price)
        {
            Text.text = "" + sData.Price;

            currentPrice = sData.Price;
        }

        if ( sData.ID > 0 && Cell.GetItem() == null)
        {
            SweetsObject item = SingletonMonoBehaviour<BagManager>.Instance.CreateSweetsItem();

            item.SetParam(Index, SweetsObject.SweetsObjectState.SHOP);

            item.transform.SetParent(Cell.transform, false);
            item.gameObject.SetActive(true);

            Cell.UpdateMyItem();
            Cell.UpdateBackgroundState();
        }
        else if (sData.ID <= 0 && Cell.GetItem() != null)
        {
            Cell.RemoveItem();
        }
    }

    public void TapCoin()
    {
        SingletonMonoBehaviour<GoodsManager>.Instance.AddCoin(Index);
    }
}
