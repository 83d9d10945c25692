/*
 * Moves sweets between the bag and goods lists of the shared TestGameData and turns goods into
 * coins. AddCoin sells one goods slot, Collect sweeps up coin items and Dust clears dust items.
 * SetAllGoods and MoveAllGoods shift items in either direction until the target list is full.
 * Emptied slots get a fresh SweetsData in place, so list lengths stay fixed and entries with an ID
 * of 0 or less count as empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoodsManager : SingletonMonoBehaviour<GoodsManager>
{
    public List<UI_Goods> GoodsCommandList = new List<UI_Goods>();

    /// <summary>
    /// Pays the entry's Count, not its Price as Collect does, and only then removes the slot
    /// through DeleteGoods.
    /// </summary>
    public void AddCoin(int index)
    {
        var destGoods = SingletonMonoBehaviour<TestGameController>.Instance.Data.GoodsList[index];

        // コインを増やす
        SingletonMonoBehaviour<TestGameController>.Instance.Data.AddCoin(destGoods.Count);

        // アイテムを削除
        SingletonMonoBehaviour<TestGameController>.Instance.Data.DeleteGoods(index);

        // SE
        if (SingletonMonoBehaviour<AudioManager>.Instance != null)
        {
            // The sound plays only when an AudioManager exists; the sale goes through either way.
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Coins (2)");
        }
    }

    public void SetAllGoods()
    {
        // アイテムを削除
        TestGameData gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        for (int i = 0; i < gameData.BagList.Count; ++i)
        {
            // Walks the bag in order and skips further items once CountGoods reaches MAX_GOODS,
            // leaving them in the bag.
            if (gameData.BagList[i].ID > 0 && gameData.CountGoods() < TestGameData.MAX_GOODS)
            {
                gameData.AddGoods(gameData.BagList[i]);
                // The bag slot is cleared in place after the copy, so the other bag indices don't
                // move.
                gameData.BagList[i] = new SweetsData();
            }
        }
    }

    public void MoveAllGoods()
    {
        var gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        for (int i = 0; i < gameData.GoodsList.Count; ++i)
        {
            // Coin items stay in goods so Collect can pay them out, and nothing moves once the bag
            // holds MAX_BAG items.
            if (gameData.GoodsList[i].ID > 0 &&
                gameData.GoodsList[i].ID != TestGameData.COIN_ID &&
                gameData.CountBag() < TestGameData.MAX_BAG)
            {
                gameData.AddBag(gameData.GoodsList[i]);
                gameData.GoodsList[i] = new SweetsData();
            }
        }
    }

    public void Dust()
    {
        TestGameData gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        for (int i = 0; i < gameData.GoodsList.Count; ++i)
        {
            var goods = SingletonMonoBehaviour<TestGameController>.Instance.Data.GoodsList[i];
            // Only DUST_ID entries are cleared, and no coins are paid for them.
            if (goods.ID == TestGameData.DUST_ID)
            {
                SingletonMonoBehaviour<TestGameController>.Instance.Data.GoodsList[i] = new SweetsData();
            }
        }
    }

    public bool Collect()
    {
        var isCollected = false;

        var gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        for (int i = 0; i < gameData.GoodsList.Count; ++i)
        {
            var goods = gameData.GoodsList[i];
            // Each coin slot pays its Price and is cleared; the return value tells whether at
            // least one coin was found.
            if (goods.ID == TestGameData.COIN_ID)
            {
                gameData.GoodsList[i] = new SweetsData();
                gameData.AddCoin(goods.Price);
                isCollected = true;
            }
        }
        return isCollected;
    }
}
