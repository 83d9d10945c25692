/*
 * Holds the saved state of one creature: its ID, the game time that has passed for it, its current
 * room, its position and the event it will trigger. Master data looked up by the ID supplies its
 * localized name and its sweets preferences. BuySweets uses those preferences to pick an item from
 * the shop goods and pays for it through the game data.
 */
using UnityEngine;

[System.Serializable]
public class CreatureData {
    [SerializeField]
    public int ID;
    [SerializeField]
    public GameTime PassedTime = new GameTime();
    [SerializeField]
    public RoomType NowRoom = RoomType.Shop;
    [SerializeField]
    public Vector3 Position;

    //発生させるイベントのID
    public int EventID = -1;

    public string Name {
        get {
            // The name comes from the master data row for this ID, and the field is chosen by the
            // current language. A language with no case here returns an empty string.
            CreatureMasterData.Param param = TestMasterData.GetCreatureMasterDataParam(ID);
            string result = string.Empty;
            switch (LanguageInfo.Language.Type) {
                case LanguageType.Japanese:
                    result = param.Name;
                    break;
                case LanguageType.English:
                    result = param.Name2;
                    break;
                case LanguageType.Chinese1:
                    result = param.Name3;
                    break;
                case LanguageType.Chinese2:
                    result = param.Name4;
                    break;
            }
            return result;
        }
    }

    public int CreatureType {
        get {
            // The type is taken from the ID's thousands digits above 400000. For example, ID
            // 403015 gives (3015) / 1000 = 3 with integer division.
            return (ID - 400000) / 1000;
        }
    }

    public void AddTime(int minute) {
        // Only minutes are added; the day and hour arguments are zero.
        PassedTime.AddTime(0, 0, minute);
    }

    /// <summary>
    /// 引数のIDのお菓子のこのクリーチャーから見た好感度アップ値を返します
    /// </summary>
    public int GetFavoriteValue(int sweetsID) {
        CreatureMasterData.Param creatureParam = TestMasterData.GetCreatureMasterDataParam(ID);
        return creatureParam.GetFavoriteValue(sweetsID);
    }

    /// <summary>
    /// Buys at most one item: the goods entry whose favorite value is highest and greater than 0.
    /// Coin, dust and non-positive IDs are skipped. On a tie the earlier entry is kept because the
    /// comparison is strict.
    /// </summary>
    public void BuySweets(TestGameData data) {
        SweetsData buySweets = null;
        // Starting at 0 means sweets with a favorite value of 0 or less are never chosen.
        float preFavorite = 0;
        foreach (SweetsData sweets in data.GoodsList) {
            if (sweets.ID <= 0 || sweets.ID == TestGameData.COIN_ID || sweets.ID == TestGameData.DUST_ID) {
                continue;
            }
            if (GetFavoriteValue(sweets.ID) > preFavorite) {
                buySweets = sweets;
                preFavorite = GetFavoriteValue(sweets.ID);
            }
        }
        if (buySweets != null) {
            // The item's list position and its price go to ChangeCoin, and the shop value for this
            // creature rises by 1.
            int listIndex = data.GoodsList.IndexOf(buySweets);
            data.ChangeCoin(listIndex, buySweets.Price);
            data.AddShopValue(this, 1);
        }
    }

    public void SetEvent(TestGameData data) {
        // Stores whatever event ID the game data assigns to this creature's ID.
        EventID = data.GetCreatureEvent(ID);
    }
}
