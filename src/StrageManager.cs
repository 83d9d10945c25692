/*
 * Moves sweets between the bag and the storage in TestGameData. A slot whose ID is 0 or less
 * counts as empty, and a source slot is emptied by putting a new SweetsData there. Only the first
 * AmountStrage() storage slots are usable, and the bag stops at MAX_BAG.
 */
using UnityEngine;

/// <summary>
/// 鞄と倉庫の間でお菓子をまとめて移す。倉庫に入るのは AmountStrage() 個まで
/// </summary>
public class StrageManager : MonoBehaviour
{
    /// <summary>
    /// 使えない区画 (AmountStrage() 以降、表示されない) にあるお菓子を空いている区画へ移す
    /// </summary>
    public void CheckStrage()
    {
        TestGameData gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        int amount = gameData.AmountStrage();
        for (int i = amount; i < gameData.StorageList.Count; ++i)
        {
            // Searches only the usable range; when no slot there is free, the item stays where it
            // is.
            int free = gameData.StorageList.FindIndex(0, amount, s => s.ID <= 0);
            if (gameData.StorageList[i].ID > 0 && free >= 0)
            {
                gameData.StorageList[free] = gameData.StorageList[i];
                gameData.StorageList[i] = new SweetsData();
            }
        }
    }

    public void SetAllStrage()
    {
        TestGameData gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        int amount = gameData.AmountStrage();
        for (int i = 0; i < gameData.BagList.Count; ++i)
        {
            // Moves bag items into storage while it holds fewer than AmountStrage().
            if (gameData.BagList[i].ID > 0 && gameData.CountStorage() < amount)
            {
                gameData.AddSweets(gameData.StorageList, gameData.CountStorage(), amount, gameData.BagList[i]);
                gameData.BagList[i] = new SweetsData();
            }
        }
    }

    public void MoveAllStrage()
    {
        TestGameData gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        for (int i = 0; i < gameData.StorageList.Count; ++i)
        {
            // Moving stops once the bag holds MAX_BAG.
            if (gameData.StorageList[i].ID > 0 && gameData.CountBag() < TestGameData.MAX_BAG)
            {
                gameData.AddBag(gameData.StorageList[i]);
                gameData.StorageList[i] = new SweetsData();
            }
        }
    }
}
