/*
 * Holds the serializable save state of a game and the lookups into its spreadsheet-style master
 * tables. TestGameData is the centre: AddTime moves the clock forward and, in one pass, ages the
 * sweets in the bag, goods and storage, sends guests off, counts mission deadlines down and
 * recomputes Views. Sweets live in fixed-length slot lists, where an ID of 0 or less is an empty
 * slot and DUST_ID marks a spoiled item. WeeklyData records per-week totals, and the last entry is
 * the current week. TestMasterData reads every table through the TestGameController singleton's
 * MasterData, so that controller must exist before any lookup runs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A timed request. Limit counts down in minutes through TestGameData.AddTimeForMission.
/// </summary>
[System.Serializable]
public class MissionData
{
    public int ID = 0;
    public int CreatureID = 0;
    public GameTime Limit = new GameTime();
    public List<int> SweetsIDList = new List<int>();
    public int MinShopValue = 0;
    public int MaxShopValue = 0;
    public int AddCoin = 0;
    public int AddShopValue = 0;
    public MissionData()
    {
    }
    /// <summary>
    /// Builds the mission from a master row. param.Time is taken as minutes, and AddTime carries it
    /// into hours and days, so 90 becomes 1h 30m.
    /// </summary>
    public MissionData(MissionMasterData.Param param)
    {
        ID = param.ID;
        CreatureID = param.Creature;
        // This assigns the master row's own list object rather than a copy, so changing either
        // list changes both.
        SweetsIDList = param.SweetsList;
        Limit.AddTime(0, 0, param.Time);
        MinShopValue = param.Min;
        MaxShopValue = param.Max;
        AddCoin = param.Coin;
        AddShopValue = param.ShopValue;
    }
}

[System.Serializable]
public class SweetsData
{
    [SerializeField]
    public int ID = -1;
    [SerializeField]
    public string Name;
    [SerializeField]
    public int Price;
    [SerializeField]
    public int Count;
    [SerializeField]
    public GameTime PassedTime = new GameTime();

    /// <summary>
    /// Shelf life in hours. AddTimeForList turns a sweet into dust once GetTotalHour goes above
    /// this value, which means at 37 whole hours.
    /// </summary>
    public const float KEEPTIME = 36f;

    public SweetsData()
    {
    }

    /// <summary>
    /// Copies ID and Price from the cooking master row and picks the name column that matches the
    /// current language.
    /// </summary>
    public SweetsData(CookingMasterData.Param cookingData, int count)
    {
        ID = cookingData.ID;

        // A language type with no case here leaves Name unset.
        switch (LanguageInfo.Language.Type)
        {
            case LanguageType.Japanese:
                Name = cookingData.Name;
                break;
            case LanguageType.English:
                Name = cookingData.Name2;
                break;
            case LanguageType.Chinese1:
                Name = cookingData.Name3;
                break;
            case LanguageType.Chinese2:
                Name = cookingData.Name4;
                break;
        }
        
        Price = cookingData.Price;
        Count = count;
    }

    /// <summary>
    /// Uses the same "item_" + ID naming that TestMasterData.GetSweetsSprite builds.
    /// </summary>
    public string GetSweetSpriteName()
    {
        return "item_" + ID;
    }

    /// <summary>
    /// Coins and dust never age. This keeps a dust entry from being handled again once it is
    /// already spoiled.
    /// </summary>
    public void AddTime(int minute)
    {
        if(ID == TestGameData.COIN_ID || ID == TestGameData.DUST_ID)
        {
            return;
        }

        PassedTime.AddTime(0, 0, minute);
    }
}

[SerializeField]
public class TestPlayerData
{
    [SerializeField]
    public int Hp = 100;
}

/// <summary>
/// The complete state of one save. AllGameData keeps several of these in its DataList.
/// </summary>
[System.Serializable]
public class TestGameData
{
    [SerializeField]
    public GameTime GameTime = new GameTime();

    [SerializeField]
    public int Weather = 0;

    [SerializeField]
    public int Hp = 100;
    [SerializeField]
    public int Money = 0;
    [SerializeField]
    public int CookingExp = 0;
    [SerializeField]
    public int ShopValue = 0;

    [SerializeField]
    public List<int> NutList = new List<int>(10);

    /// <summary>
    /// Fixed slot counts for the three sweets lists and the upper limit on guests.
    /// </summary>
    public const int MAX_BAG = 10;
    public const int MAX_GOODS = 16;
    public const int MAX_STORAGES = 14;
    public const int MAX_GUEST = 10;

    [SerializeField]
    public List<SweetsData> BagList = new List<SweetsData>();
    [SerializeField]
    public List<SweetsData> GoodsList = new List<SweetsData>();
    [SerializeField]
    public List<SweetsData> StorageList = new List<SweetsData>();
    [SerializeField]
    public List<CreatureData> GuestList = new List<CreatureData>();
    [SerializeField]
    public List<ItemData> ItemList = new List<ItemData>();
    [SerializeField]
    public List<MissionData> MissionList = new List<MissionData>();

    [SerializeField]
    public UnityEngine.Random.State RandomState;

    [SerializeField]
    public List<WeeklyData> WeeklyDataList = new List<WeeklyData>();

    [SerializeField]
    public List<GameEventData> EventDataList = new List<GameEventData>();
    
    [SerializeField]
    public List<float> SearchLevelList = new List<float>(10);

    [SerializeField]
    public List<float> SweetsLevelList = new List<float>();

    [SerializeField]
    public List<int> RaceDataList = new List<int>(6);

    [SerializeField]
    public List<int> SearchSpotList = new List<int>(8);

    [SerializeField]
    public List<int> SweetsMemoryList = new List<int>();

    /// <summary>
    /// Special sweet IDs. Both are greater than 0, so CountSweets, AddSweets and ContainsSweets
    /// treat coin and dust slots as occupied.
    /// </summary>
    public const int COIN_ID = 100070;
    public const int DUST_ID = 199998;

    [SerializeField]
    public long Views = 0;
    [SerializeField]
    public string SaveDate;

    [SerializeField]
    [HideInInspector]
    public string ImageData;

    [SerializeField]
    public Vector3 Position = new Vector3();

    [SerializeField]
    public List<EventFinishData> EventList = new List<EventFinishData>();
    [SerializeField]
    public RoomType NowRoom;

    [SerializeField]
    public List<string> LogList = new List<string>();
    public const int MAX_LOG = 50;

    [SerializeField]
    public bool IsMainMissionEnd = false;

    [SerializeField]
    public List<int> CookCountList = new List<int>();

    [SerializeField]
    public List<int> HelpList = new List<int>();

    public const int FATIGUE_NORMAL = 40;
    public const int FATIGUE_MIDDLE = 20;

    public const int MAX_SAVE_SLOT = 20;
    public const int HELP_SHOP_EVENT_ID = 800000;
    public const int HELP_STREET_EVENT_ID = 800001;
    public const int NORMALEND_EVENT_ID = 900002;
    public const int TRUEEND_EVENT_ID = 900003;
    public const int EARLY_FINISH_DAY = 20;

    public const string TRUEEND_KEY = "trueend";

    /// <summary>
    /// Missions taken out of MissionList by RemoveMission stay here until DeleteMission drops them.
    /// </summary>
    public List<MissionData> RemovedMissionList = new List<MissionData>();

    public string RequestMark = "###";

    /// <summary>
    /// Fills each sweets list with empty entries (ID -1) up to its maximum. The indexed Add/Delete
    /// methods and the slot search in AddSweets depend on these lists already having their full
    /// length.
    /// </summary>
    public TestGameData()
    {
        for(int i = 0; i < MAX_BAG; i++)
        {
            BagList.Add(new SweetsData());
        }
        for (int i = 0; i < MAX_GOODS; i++)
        {
            GoodsList.Add(new SweetsData());
        }
        for (int i = 0; i < MAX_STORAGES; i++)
        {
            StorageList.Add(new SweetsData());
        }
    }

    /// <summary>
    /// Converts CookingExp into a level through the player level table. See
    /// TestMasterData.GetLevel.
    /// </summary>
    public int CookingLv
    {
        get
        {
            return TestMasterData.GetLevel(CookingExp);
        }
    }

    /// <summary>
    /// The last weekly entry is the current week. Callers such as DeleteBag and AddTimeForMission
    /// dereference it without a check, so at least one entry must exist before they run.
    /// </summary>
    public WeeklyData CurrentWeeklyData
    {
        get
        {
            if (WeeklyDataList.Count == 0)
            {
                return null;
            }
            return WeeklyDataList[WeeklyDataList.Count - 1];
        }
    }

    /// <summary>
    /// Order matters here. GameTime is advanced first because getViews reads the new Day and Hour.
    /// </summary>
    public void AddTime(int minute)
    {
        GameTime.AddTime(0, 0, minute);
        AddTimeForList(BagList, minute);
        AddTimeForList(GoodsList, minute);
        // Storage ages at one fifth of the rate, using integer division. 12 minutes becomes 2, and
        // any call with fewer than 5 minutes leaves storage unchanged.
        AddTimeForList(StorageList, minute / 5);
        AddTimeForCreature(minute);
        AddTimeForMission(minute);
        getViews();
    }

    /// <summary>
    /// Keeps Hp inside 0..100. For example, 90 + 25 gives 100 and 10 - 30 gives 0.
    /// </summary>
    public void AddHp(int value)
    {
        Hp = Mathf.Clamp(Hp + value, 0, 100);
    }

    /// <summary>
    /// Only occupied slots age. A sweet past KEEPTIME stays in its slot but is turned into dust.
    /// Nothing is removed from the list, which is why it is safe to change it inside this foreach.
    /// </summary>
    public void AddTimeForList(List<SweetsData> list, int minute)
    {
        foreach (SweetsData sweetsData in list)
        {
            if (sweetsData.ID > 0)
            {
                sweetsData.AddTime(minute);
                if (sweetsData.PassedTime.GetTotalHour() > SweetsData.KEEPTIME)
                {
                    RemoveSweets(list, sweetsData);
                }
            }
        }
    }

    /// <summary>
    /// A search level is stored as one float: the whole part is the level, and the fraction times
    /// 1000 is the exp collected toward the next level. Once the level reaches 10, nothing is
    /// added.
    /// </summary>
    public void AddSearchExp(int index, float addExp)
    {
        int lv = (int)SearchLevelList[index];

        if(lv >= 10)
        {
            return;
        }

        // For example, with a value of 3.002: lv is 3, NowExp is 0.002, and intNowExp is 2.
        float NowExp = SearchLevelList[index] - lv;
        int intNowExp = Mathf.RoundToInt(NowExp * 1000f);
        int levelUp = lv + 1;

        // The threshold is lv + 1. With lv 3, exp 2 and addExp 2, the check 4 <= 4 passes and the
        // value becomes exactly 4.0, so any extra exp is dropped. With addExp 1, the value becomes
        // 3.003 instead.
        if (levelUp <= intNowExp + addExp)
        {
            SearchLevelList[index] = lv + 1;
        }
        else
        {
            SearchLevelList[index] += addExp * 0.001f;
        }
    }

    /// <summary>
    /// Counts the slots whose ID is greater than 0. Dust and coins count as occupied.
    /// </summary>
    public int CountSweets(List<SweetsData> list)
    {
        int count = 0;
        foreach(SweetsData sweetsData in list)
        {
            if(sweetsData.ID > 0)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Overwrites the given slot without checking what was there.
    /// </summary>
    public void AddSweets(List<SweetsData> list, int index, SweetsData data)
    {
        list[index] = data;
    }

    /// <summary>
    /// When count is below Max, puts data into the first slot whose ID is 0 or less. When the list
    /// is full, or there is no free slot, data is dropped without any signal.
    /// </summary>
    public void AddSweets(List<SweetsData> list, int count, int Max, SweetsData data)
    {
        if (count < Max)
        {
            for (int i = 0; i < Max; i++)
            {
                SweetsData sweetsData = list[i];
                if (sweetsData.ID <= 0)
                {
                    list[i] = data;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Spoils the sweet in place by giving it DUST_ID. The slot stays occupied until a Delete
    /// method clears it. Nothing happens if sweets is not in list.
    /// </summary>
    public void RemoveSweets(List<SweetsData> list, SweetsData sweets)
    {
        if (!list.Contains(sweets))
        {
            return;
        }

        sweets.ID = DUST_ID;
    }

    public int CountBag()
    {
        return CountSweets(BagList);
    }

    /// <summary>
    /// Records each sweet ID the first time it enters the bag. CheckSweetsMemory reads this list.
    /// </summary>
    public void AddBag(SweetsData data)
    {
        if (!SweetsMemoryList.Contains(data.ID))
        {
            SweetsMemoryList.Add(data.ID);
        }
        AddSweets(BagList, CountBag(), MAX_BAG, data);
    }

    public void AddBag(SweetsData data, int index)
    {
        AddSweets(BagList, index, data);
    }

    public void RemoveBag(SweetsData data)
    {
        RemoveSweets(BagList, data);
    }

    /// <summary>
    /// Clears the slot to an empty entry and adds one to the current week's Dust count. Any item
    /// cleared this way is counted, not only dust.
    /// </summary>
    public void DeleteBag(int index)
    {
        BagList[index] = new SweetsData();
        CurrentWeeklyData.Dust++;
    }

    public int CountGoods()
    {
        return CountSweets(GoodsList);
    }

    public void AddGoods(SweetsData data)
    {
        AddSweets(GoodsList, CountGoods(), MAX_GOODS, data);
    }

    public void AddGoods(SweetsData data, int index)
    {
        AddSweets(GoodsList, index, data);
    }

    public void RemoveGoods(SweetsData data)
    {
        RemoveSweets(GoodsList, data);
    }

    public void DeleteGoods(int index)
    {
        GoodsList[index] = new SweetsData();
        CurrentWeeklyData.Dust++;
    }

    public int CountStorage()
    {
        return CountSweets(StorageList);
    }

    public void AddStorage(SweetsData data)
    {
        AddSweets(StorageList, CountStorage(), MAX_STORAGES, data);
    }

    public void AddStorage(SweetsData data, int index)
    {
        AddSweets(StorageList, index, data);
    }

    public void RemoveStorage(SweetsData data)
    {
        RemoveSweets(StorageList, data);
    }

    public void DeleteStorage(int index)
    {
        StorageList[index] = new SweetsData();
        CurrentWeeklyData.Dust++;
    }

    public int CountGuest()
    {
        return GuestList.Count;
    }

    /// <summary>
    /// Once MAX_GUEST guests are present, a new creature is ignored.
    /// </summary>
    public void AddGuest(CreatureData creature)
    {
        if (CountGuest() >= MAX_GUEST)
        {
            return;
        }
        GuestList.Add(creature);
    }

    /// <summary>
    /// Guests with an ID greater than 0 age. Once the Hour part of a guest's PassedTime reaches 2,
    /// the guest buys from this shop and leaves.
    /// </summary>
    public void AddTimeForCreature(int minute)
    {
        List<CreatureData> removeList = new List<CreatureData>();
        foreach (CreatureData creature in GuestList)
        {
            if (creature.ID > 0)
            {
                creature.AddTime(minute);
                if(creature.PassedTime.Hour > 1)
                {
                    creature.BuySweets(this);
                    removeList.Add(creature);
                }
            }
        }

        // Guests are removed in a second pass because removing items from GuestList during the
        // first foreach would throw.
        foreach(CreatureData creature in removeList)
        {
            GuestList.Remove(creature);
        }
    }

    /// <summary>
    /// Turns the goods slot into a coin entry and keeps value in Count.
    /// </summary>
    public void ChangeCoin(int index, int value)
    {
        GoodsList[index].ID = COIN_ID;
        GoodsList[index].Count = value;
    }

    /// <summary>
    /// Starts at 0.9 when the cooking level matches the recipe level. Each level above adds 0.01
    /// and each level below takes off 0.03, and the result is clamped to 0..1. For example, Lv 5 on
    /// a level 3 recipe gives 0.92, and Lv 2 on a level 5 recipe gives 0.81.
    /// </summary>
    public float GetCookingRate(CookingMasterData.Param cookingData)
    {
        float cookingRate = 0;

        int levelDiff = CookingLv - cookingData.Level;
        if (levelDiff >= 0)
        {
            cookingRate = 0.9f + levelDiff * 0.01f;
        }
        else
        {
            cookingRate = 0.9f + levelDiff * 0.03f;
        }

        return Mathf.Clamp01(cookingRate);
    }

    public bool ContainsItem(int id)
    {
        foreach(ItemData itemData in ItemList)
        {
            if(itemData.ID == id)
            {
                return true;
            }
        }

        return false;
    }

    public void AddItem(int id)
    {
        ItemList.Add(new ItemData(id));
    }

    /// <summary>
    /// Looks at the first four UseCookwareList entries. Each required cookware whose tool item
    /// (ItemData.COOKINGTOOL + i) is owned cuts the time, and owning every required tool halves it.
    /// A recipe that needs no cookware keeps its base Time.
    /// </summary>
    public int GetCookingTime(CookingMasterData.Param cookingData)
    {
        float MaxCookwareCount = 0;
        for(int i = 0; i < 4; i++)
        {
            if(cookingData.UseCookwareList[i] > 0)
            {
                MaxCookwareCount++;
            }
        }

        if(MaxCookwareCount == 0)
        {
            return cookingData.Time;
        }

        float containsCount = 0;
        for(int i = 0; i < 4; i++)
        {
            if(cookingData.UseCookwareList[i] > 0 && ContainsItem(ItemData.COOKINGTOOL + i))
            {
                containsCount++;
            }
        }

        // For example, Time 60 with 2 tools required and 1 owned gives useRate 0.25 and a time of
        // 45. The result is truncated to int.
        float useRate = 0.5f * containsCount / MaxCookwareCount;
        float time = cookingData.Time * (1 - useRate);

        return (int)time;
    }

    /// <summary>
    /// Pools the IDs of every occupied slot in the bag, goods and storage, then checks that each ID
    /// the mission asks for can be matched to its own separate entry.
    /// </summary>
    public bool ContainsSweets(MissionData mission)
    {
        List<int> sweetsList = new List<int>();
        foreach(SweetsData sweetsData in BagList)
        {
            if(sweetsData.ID > 0)
            {
                sweetsList.Add(sweetsData.ID);
            }
        }
        foreach (SweetsData sweetsData in GoodsList)
        {
            if (sweetsData.ID > 0)
            {
                sweetsList.Add(sweetsData.ID);
            }
        }
        foreach (SweetsData sweetsData in StorageList)
        {
            if (sweetsData.ID > 0)
            {
                sweetsList.Add(sweetsData.ID);
            }
        }

        // A mission listing the same sweet twice needs two copies. For example, [5, 5] against a
        // single 5 returns false.
        foreach (int missionID in mission.SweetsIDList)
        {
            bool isHit = false;
            
            for(int i = 0; i < sweetsList.Count; i++)
            {
                int id = sweetsList[i];
                if(missionID == id)
                {
                    // Marks the entry as used so that a later duplicate request cannot match it
                    // again.
                    sweetsList[i] = -1;
                    isHit = true;
                    break;
                }
            }

            if (!isHit)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Each mission's Limit counts down. A mission whose Total reaches 0 or less adds one to the
    /// current week's MissionNum and is moved to RemovedMissionList.
    /// </summary>
    public void AddTimeForMission(int minute)
    {
        List<MissionData> removeList = new List<MissionData>();
        for(int i = 0; i < MissionList.Count; i++)
        {
            MissionData mission = MissionList[i];
            // A countdown below zero leaves negative fields. For example, 30 minutes minus 45
            // gives Minute -15, so Total becomes -15.
            mission.Limit.AddTime(0, 0, -minute);
            if(mission.Limit.Total <= 0)
            {
                removeList.Add(mission);
                CurrentWeeklyData.MissionNum++;
            }
        }

        foreach(MissionData mission in removeList)
        {
            RemoveMission(mission);
        }
    }

    /// <summary>
    /// The mission is added to RemovedMissionList even when it is not in MissionList.
    /// </summary>
    public void RemoveMission(MissionData missionData)
    {
        RemovedMissionList.Add(missionData);

        if (MissionList.Contains(missionData))
        {
            MissionList.Remove(missionData);
        }
    }

    public void DeleteMission(MissionData missionData)
    {
        if (RemovedMissionList.Contains(missionData))
        {
            RemovedMissionList.Remove(missionData);
        }
    }

    /// <summary>
    /// Only positive amounts go into the current week's Sale, and those need WeeklyDataList to have
    /// at least one entry. Spending changes Money only.
    /// </summary>
    public void AddCoin(int value)
    {
        Money += value;

        if (value > 0)
        {
            WeeklyData weeklyData = WeeklyDataList[WeeklyDataList.Count - 1];
            weeklyData.Sale += value;
        }
        
    }

    /// <summary>
    /// Adds to the overall total, to the current week and to the creature type's tally.
    /// </summary>
    public void AddShopValue(CreatureData creature, int value)
    {
        ShopValue += value;
        WeeklyData weeklyData = WeeklyDataList[WeeklyDataList.Count - 1];
        weeklyData.ShopValue += value;

        // CreatureType starts at 1, so RaceDataList must already hold an entry at CreatureType -
        // 1.
        RaceDataList[creature.CreatureType - 1] += value;
    }

    /// <summary>
    /// The creature's first event not yet in EventDataList, or -1 when none is left.
    /// </summary>
    public int GetCreatureEvent(int creatureID)
    {
        // Events are checked in master-table order.
        List<GameEventMasterData.Param> eventCreatureList = TestMasterData.GetEventCreature(creatureID);
        foreach(GameEventMasterData.Param param in eventCreatureList)
        {
            if(!EventDataList.Exists(played => played.ID == param.ID))
            {
                return param.ID;
            }
        }
        return -1;
    }

    /// <summary>
    /// Storage capacity is 6 plus one for each STRAGE item owned. For example, owning 2 gives 8.
    /// The items are looked up in the controller's current Data, not in this object.
    /// </summary>
    public int AmountStrage()
    {
        int count = 0;
        TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        for (int j = 0; j < ItemData.MAX_STRAGE; j++)
        {
            if (data.ContainsItem(ItemData.STRAGE + j))
            {
                count++;
            }
        }

        return 6 + count;
    }

    public bool CheckSweetsMemory(int sweetsID)
    {
        return SweetsMemoryList.Contains(sweetsID);
    }

    /// <summary>
    /// Sets Views from a table with one entry per day (35 entries, for Day 0 to 34).
    /// </summary>
    void getViews()
    {
        List<long> ViewList = new List<long>
        {
            201900,
            1416454,
            3189961,
            4988827,
            16153954,
            31322931,
            50935671,
            88849564,
            111677337,
            131341638,
            140585615,
            167070436,
            186346720,
            242202493,
            276753004,
            418325509,
            440323820,
            505875050,
            571006753,
            677943505,
            735499608,
            880534551,
            957058080,
            1050877728,
            1240130691,
            1308226836,
            1429874393,
            1693339417,
            1837936734,
            2255689794,
            2347487532,
            2411254003,
            2531557384,
            2666476330,
            2815403304
        };

        // Before Day 34, the value moves linearly from today's entry toward tomorrow's, 1/24 of
        // the gap per hour after hour 1, plus a random share of one more step. At Hour 13, that is
        // 12/24 of the gap plus a random part of 1/24.
        if (GameTime.Day < 34)
        {
            Views = ViewList[GameTime.Day];
            if (GameTime.Hour > 1)
            {
                double addView = (ViewList[GameTime.Day + 1] - ViewList[GameTime.Day]) / 24.0;
                Views += (long)(addView * (GameTime.Hour - 1) + addView * Random.value);
            }
        }
        else
        {
            // From Day 34 on, the value starts at the last table entry, adds 1e8 for each day past
            // 34, then adds 2,000,000 per hour scaled by (1 + a random value in 0..1).
            double startView = 2815403304 + (GameTime.Day - 34) * 1e8;
            Views = (long)(startView + 2000000 * GameTime.Hour + 2000000 * GameTime.Hour * Random.value);
        }
        
    }

    /// <summary>
    /// Returns true only when there are at least as many weekly entries as main-mission groups and
    /// every one of those entries has MainMissionClear set.
    /// </summary>
    public bool CheckMainMissionAllClear()
    {
        if(WeeklyDataList.Count == 0)
        {
            return false;
        }

        int missionCount = GetMissionCount();
        if (WeeklyDataList.Count < missionCount)
        {
            return false;
        }

        bool isClear = true;
        foreach (WeeklyData weeklyData in WeeklyDataList)
        {
            if(weeklyData.MainMissionClear == false)
            {
                isClear = false;
                break;
            }
        }
        return isClear;
    }

    /// <summary>
    /// Counts the runs of consecutive rows that share the same Option1. For example, Option1 values
    /// [7, 7, 14, 14, 21] give 3. An empty table still returns 1.
    /// </summary>
    int GetMissionCount()
    {
        int count = 1;
        List<MainMissionMasterData.Param> paramList = TestMasterData.MainMissionMasterDataList;
        for(int i = 0; i  < paramList.Count; i++)
        {
            if(i > 0 && paramList[i - 1].Option1 != paramList[i].Option1)
            {
                count++;
            }
        }
        return count;
    }
}

[System.Serializable]
public class AllGameData
{
    public List<TestGameData> DataList = new List<TestGameData>();
}

/// <summary>
/// References to the master assets. The static accessors read only the first sheet of each asset,
/// and always through the controller singleton's MasterData, never through this instance.
/// </summary>
[System.Serializable]
public class TestMasterData
{
    [SerializeField]
    public SearchMasterData SearchMasterDataBase;
    [SerializeField]
    public CookingMasterData CookingMasterDataBase;
    [SerializeField]
    public CreatureMasterData CreatureMasterDataBase;
    [SerializeField]
    public ItemMasterData ItemMasterDataBase;
    [SerializeField]
    public MainMissionMasterData MainMissionMasterDataBase;
    [SerializeField]
    public MissionMasterData MissionMasterDataBase;
    [SerializeField]
    public GameEventMasterData GameEventMasterDataBase;
    [SerializeField]
    public PlayerLevelTable PlayerLevelTableBase;

    [SerializeField]
    public SpriteTable SpriteTableBaseForSweets;
    [SerializeField]
    public SpriteTable SpriteTableBaseForCreature;

    public static List<SearchMasterData.Param> SearchMasterDataList
    {
        get
        {
            TestMasterData testMasterData= SingletonMonoBehaviour<TestGameController>.Instance.MasterData;
            return testMasterData.SearchMasterDataBase.sheets[0].list;
        }
    }

    public static List<CookingMasterData.Param> CookingMasterDataList
    {
        get
        {
            TestMasterData testMasterData = SingletonMonoBehaviour<TestGameController>.Instance.MasterData;
            return testMasterData.CookingMasterDataBase.sheets[0].list;
        }
    }
    /// <summary>
    /// Returns null when the id is not in the cooking dictionary.
    /// </summary>
    public static CookingMasterData.Param GetCookingMasterDataParam(int id)
    {
        TestMasterData testMasterData = SingletonMonoBehaviour<TestGameController>.Instance.MasterData;
        if (testMasterData.CookingMasterDataBase.Dictionary.ContainsKey(id))
        {
            return testMasterData.CookingMasterDataBase.Dictionary[id];
        }
        return null;
    }

    public static List<CreatureMasterData.Param> CreatureMasterDataList
    {
        get
        {
            TestMasterData testMasterData = SingletonMonoBehaviour<TestGameController>.Instance.MasterData;
            return testMasterData.CreatureMasterDataBase.sheets[0].list;
        }
    }
    public static CreatureMasterData.Param GetCreatureMasterDataParam(int id)
    {
        TestMasterData testMasterData = SingletonMonoBehaviour<TestGameController>.Instance.MasterData;
        return testMasterData.CreatureMasterDataBase.GetParam(id);
    }

    public static List<ItemMasterData.Param> ItemMasterDataList
    {
        get
        {
            TestMasterData testMasterData = SingletonMonoBehaviour<TestGameController>.Instance.MasterData;
            return testMasterData.ItemMasterDataBase.sheets[0].list;
        }
    }

    public static List<MainMissionMasterData.Param> MainMissionMasterDataList
    {
        get
        {
            TestMasterData testMasterData = SingletonMonoBehaviour<TestGameController>.Instance.MasterData;
            return testMasterData.MainMissionMasterDataBase.sheets[0].list;
        }
    }

    public static List<MissionMasterData.Param> MissionMasterDataList
    {
        get
        {
            TestMasterData testMasterData = SingletonMonoBehaviour<TestGameController>.Instance.MasterData;
            return testMasterData.MissionMasterDataBase.sheets[0].list;
        }
    }

    public static List<GameEventMasterData.Param> EventMasterDataList
    {
        get
        {
            TestMasterData testMasterData = SingletonMonoBehaviour<TestGameController>.Instance.MasterData;
            return testMasterData.GameEventMasterDataBase.sheets[0].list;
        }
    }

    public static bool CheckEventID(int eventID)
    {
        foreach(GameEventMasterData.Param param in EventMasterDataList)
        {
            if(param.ID == eventID)
            {
                return true;
            }
        }

        return false;
    }

    public static List<GameEventMasterData.Param> GetEventCreature(int creatureID)
    {
        List<GameEventMasterData.Param> list = new List<GameEventMasterData.Param>();
        foreach(GameEventMasterData.Param param in EventMasterDataList)
        {
            if (param.Creature == creatureID)
            {
                list.Add(param);
            }
        }
        return list;
    } 

    /// <summary>
    /// Returns the Lv of the first row in table order whose Total is greater than exp, so rows are
    /// expected to rise by Total. For example, with totals [100, 250] and exp 120, it returns the
    /// second row's Lv. Exp beyond every row returns 0.
    /// </summary>
    public static int GetLevel(int exp)
    {
        TestMasterData testMasterData = SingletonMonoBehaviour<TestGameController>.Instance.MasterData;
        List<PlayerLevelTable.Param> paramList = testMasterData.PlayerLevelTableBase.sheets[0].list;

        foreach(PlayerLevelTable.Param param in paramList)
        {
            if(param.Total > exp)
            {
                return param.Lv;
            }
        }

        return 0;
    }

    /// <summary>
    /// Chooses the sprite table from the name prefix. Any other prefix returns null.
    /// </summary>
    public static Sprite GetSprite(string filename)
    {
        TestMasterData testMasterData = SingletonMonoBehaviour<TestGameController>.Instance.MasterData;
        if (filename.StartsWith("item_"))
        {
            return testMasterData.SpriteTableBaseForSweets.GetSprite(filename);
        }
        else if (filename.StartsWith("creature_"))
        {
            return testMasterData.SpriteTableBaseForCreature.GetSprite(filename);
        }
        return null;
    }

    public static Sprite GetSweetsSprite(int id)
    {
        TestMasterData testMasterData = SingletonMonoBehaviour<TestGameController>.Instance.MasterData;
        string filename = "item_" + id;
        return testMasterData.SpriteTableBaseForSweets.GetSprite(filename);
    }

    public static Sprite GetCreatureSprite(int id)
    {
        TestMasterData testMasterData = SingletonMonoBehaviour<TestGameController>.Instance.MasterData;
        string filename = "creature_" + id + "_wait_0";
        return testMasterData.SpriteTableBaseForCreature.GetSprite(filename);
    }

    /// <summary>
    /// index is a position in the item master list, not an item ID. The sprite name comes from the
    /// row's Image field, and the sweets table is used.
    /// </summary>
    public static Sprite GetItemSprite(int index)
    {
        ItemMasterData.Param param = ItemMasterDataList[index];
        string filename = "item_" + param.Image;
        TestMasterData testMasterData = SingletonMonoBehaviour<TestGameController>.Instance.MasterData;
        return testMasterData.SpriteTableBaseForSweets.GetSprite(filename);
    }
}

/// <summary>
/// Totals for one week, tied to a main mission. LimitDay is copied from the mission's Option1.
/// </summary>
[System.Serializable]
public class WeeklyData
{
    public int MainMissionID;
    public int LimitDay;
    public bool MainMissionClear;
    public int MissionComplite;
    public int MissionNum;
    public int Sale;
    public int ShopValue;
    public int Dust;

    /// <summary>
    /// Not serialized, so after a load this is null until MasterData looks it up again.
    /// </summary>
    [System.NonSerialized]
    private MainMissionMasterData.Param mainMission;

    public WeeklyData(MainMissionMasterData.Param value)
    {
        mainMission = value;
        MainMissionID = mainMission.ID;
        LimitDay = mainMission.Option1;
    }

    /// <summary>
    /// Lazily finds the master row by MainMissionID. If several rows match, the last one wins. If
    /// none match, the result is null.
    /// </summary>
    public MainMissionMasterData.Param MasterData
    {
        get
        {
            if (mainMission == null)
            {
                foreach (MainMissionMasterData.Param param in TestMasterData.MainMissionMasterDataList)
                {
                    if (param.ID == MainMissionID)
                    {
                        mainMission = param;
                    }
                }
            }
            return mainMission;
        }
        private set
        {
            mainMission = value;
        }
    }

    /// <summary>
    /// Builds a mission from the main mission's row, with Num copies of its Sweets ID. ID and Limit
    /// stay at their defaults.
    /// </summary>
    public MissionData GetMissionData()
    {
        MissionData missionData = new MissionData();
        missionData.CreatureID = MasterData.Creature;
        missionData.AddCoin = MasterData.Coin;
        missionData.AddShopValue = MasterData.ShopValue;
        for (int i = 0; i < MasterData.Num; i++)
        {
            missionData.SweetsIDList.Add(MasterData.Sweets);
        }
        return missionData;
    }
}

/// <summary>
/// Day, Hour and Minute are kept normalized by passing them through TimeSpan. A negative offset can
/// make all three negative.
/// </summary>
[System.Serializable]
public class GameTime
{
    [SerializeField]
    public int Day;
    [SerializeField]
    public int Hour;
    [SerializeField]
    public int Minute;

    public GameTime()
    {
    }

    public GameTime(GameTime time)
    {
        SetTime(time.Day, time.Hour, time.Minute);
    }

    /// <summary>
    /// Packs the time into a single sortable number. For example, 2 days 3h 5m gives 20305.
    /// </summary>
    public int Total
    {
        get
        {
            return Day * 10000 + Hour * 100 + Minute;
        }
    }

    /// <summary>
    /// Splits the day into bands: hours 6 to 11 give 0, 12 to 15 give 1, 16 to 18 give 2, and 19 to
    /// 5 give 3.
    /// </summary>
    public int HourType
    {
        get
        {
            if (Hour < 6)
            {
                return 3;
            }
            if (Hour < 12)
            {
                return 0;
            }
            if (Hour < 16)
            {
                return 1;
            }
            if (Hour < 19)
            {
                return 2;
            }
            return 3;
        }
    }

    public void SetTime(int day, int hour, int minute)
    {
        Day = day;
        Hour = hour;
        Minute = minute;
    }

    /// <summary>
    /// Carries overflow between the fields. For example, 0d 23:50 plus 20 minutes becomes 1d 00:10.
    /// </summary>
    public void AddTime(int day, int hour, int minute)
    {
        System.TimeSpan span = new System.TimeSpan(Day, Hour, Minute, 0) + new System.TimeSpan(day, hour, minute, 0);
        SetTime(span.Days, span.Hours, span.Minutes);
    }

    /// <summary>
    /// Whole hours, truncated. For example, 1d 12:59 gives 36.
    /// </summary>
    public int GetTotalHour()
    {
        System.TimeSpan span = new System.TimeSpan(Day, Hour, Minute, 0);
        return (int)span.TotalHours;
    }

    public string GetTimeText()
    {
        // The separator is a full-width colon character.
        return string.Format("{0:00}", Hour) + "：" + string.Format("{0:00}", Minute);
    }

    /// <summary>
    /// Returns the hour of the day after moving by offset hours. For example, Hour 22 with offset 3
    /// gives 1.
    /// </summary>
    public int WhatTime(int offset)
    {
        System.TimeSpan span = new System.TimeSpan(Day, Hour, Minute, 0) + new System.TimeSpan(0, offset, 0, 0);
        return span.Hours;
    }
}
