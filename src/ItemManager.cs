/*
 * Shows shop item buttons as the shared game data unlocks them and handles buying. Awake collects
 * ViewTop's UI_Item children, hides them and sets the SetAction delegate. Update then calls
 * CheckItemActive every frame. An item is shown when its TriggerID is 0 or less, or when its
 * trigger item is owned and ShopValue meets its threshold. BuyItem takes the price and records the
 * item.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemManager : SingletonMonoBehaviour<ItemManager>
{
    public GameObject ViewTop;
    public List<UI_Item> ItemList = new List<UI_Item>();
    /// <summary>
    /// Gets a master-data index and a visibility flag; Awake sets it to SetGameObjectActive.
    /// </summary>
    public System.Action<int, bool> SetAction;

    void Awake()
    {
        SetUIItem();
        SetAction = SetGameObjectActive;
    }

    public void SetUIItem()
    {
        // ItemList must end up in the same order as ItemMasterDataList, since CheckItemActive uses
        // the master index on it.
        UI_Item[] arr = ViewTop.GetComponentsInChildren<UI_Item>();
        foreach (var data in arr)
        {
            ItemList.Add(data);
        }
        foreach (var data in ItemList)
        {
            data.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (ItemList.Count == 0)
        {
            return;
        }

        CheckItemActive();
    }

    public void CheckItemActive()
    {
        for (int i = 0; i < TestMasterData.ItemMasterDataList.Count; ++i)
        {
            var gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
            var item = TestMasterData.ItemMasterDataList[i];
            // When neither branch matches, visibility is left as it is, so an item that was shown
            // stays shown.
            if (item.TriggerID > 0 && gameData.ContainsItem(item.TriggerID) && gameData.ShopValue >= item.ShopValue)
            {
                // The flag is always true here, since ContainsItem was just checked.
                SetAction(i, gameData.ContainsItem(item.TriggerID));
            }
            else if (item.TriggerID <= 0)
            {
                SetAction(i, true);
            }
        }
    }

    public void SetGameObjectActive(int index, bool value)
    {
        ItemList[index].gameObject.SetActive(value);
    }

    public void BuyItem(int index)
    {
        var gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        var item = TestMasterData.ItemMasterDataList[index];
        // Owning the item already makes the call do nothing, so each item is bought at most once.
        if (gameData.ContainsItem(item.ID))
        {
            return;
        }

        gameData.AddCoin(-item.Price);
        gameData.AddItem(item.ID);
    }
}
