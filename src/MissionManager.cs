/*
 * Creates side missions and runs the weekly main-mission cycle against the shared game data. A
 * subscription on the day value can call AddMission once per ShopValue tier (above 20, 150 and
 * 400). AddMission picks a master mission whose Min–Max range contains ShopValue and keeps at most
 * three open. Each frame CheckMissionLimit calls ShowResult when the weekly mission's sweets are
 * held or a LimitDay check passes. ShowResult passes a continuation to MainMissionAction, and that
 * continuation pays out on success and then calls ShowResult(int), which appends the next
 * WeeklyData or marks the main missions ended.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class MissionManager : SingletonMonoBehaviour<MissionManager>
{
    public List<UI_Mission> SearchList = new List<UI_Mission>();
    /// <summary>
    /// Both delegates receive a continuation to run after their window; Awake points them at the
    /// popup methods.
    /// </summary>
    public System.Action<System.Action> MainMissionAction;
    public System.Action<System.Action> WeeklyAction;
    /// <summary>
    /// Last day seen by CheckMissionLimit; it starts at -1, so the first frame counts as a new day.
    /// </summary>
    int preDay = -1;
    /// <summary>
    /// Last GameTime.Total seen; the sweets check runs only on frames where total time changed.
    /// </summary>
    int oldTime;

    // Use this for initialization
    void Awake()
    {
        MainMissionAction = ShowMainMission;
        WeeklyAction = ShowWeekly;
    }


    void Start()
    {
        this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.Day)
            .Subscribe(x =>
            {
                if (SingletonMonoBehaviour<TestGameController>.Instance.Data.ShopValue > 20)
                {
                    // A mission is added when the roll is above the probability, so the add chance
                    // is 1 − min(0.5, …). Above 20, ShopValue × 0.1 already exceeds 0.5, so this
                    // tier always adds with chance 0.5.
                    float autoCreateProb = Mathf.Min(0.5f, SingletonMonoBehaviour<TestGameController>.Instance.Data.ShopValue * 0.1f);
                    if (UnityEngine.Random.value > autoCreateProb)
                    {
                        AddMission();
                    }
                }
                if (SingletonMonoBehaviour<TestGameController>.Instance.Data.ShopValue > 150)
                {
                    // For example ShopValue 152 gives 0.2 and an 80% add chance; from 155 upward
                    // the cap makes it 50%.
                    float autoCreateProb = Mathf.Min(0.5f, (SingletonMonoBehaviour<TestGameController>.Instance.Data.ShopValue - 150) * 0.1f);
                    if (UnityEngine.Random.value > autoCreateProb)
                    {
                        AddMission();
                    }
                }
                if (SingletonMonoBehaviour<TestGameController>.Instance.Data.ShopValue > 400)
                {
                    float autoCreateProb = Mathf.Min(0.5f, (SingletonMonoBehaviour<TestGameController>.Instance.Data.ShopValue - 400) * 0.1f);
                    if (UnityEngine.Random.value > autoCreateProb)
                    {
                        AddMission();
                    }
                }
            }).AddTo(this.gameObject);

    }

    void Update()
    {
        CheckMissionLimit();
    }

    public void CheckMissionLimit()
    {
        var gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        // When the weekly sweets are held, ShowResult runs and the method returns before the day
        // check. preDay is then left unchanged, so the day check runs on a later frame.
        if (oldTime != SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.Total)
        {
            if (gameData.CurrentWeeklyData != null)
            {
                MissionData data = gameData.CurrentWeeklyData.GetMissionData();
                if (gameData.ContainsSweets(data))
                {
                    ShowResult();
                    oldTime = SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.Total;
                    return;
                }
            }
        }
        oldTime = SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.Total;

        // On a new day, reaching LimitDay shows the result while main missions are still running;
        // after LimitDay the result is shown only if ExistNextMission finds a later mission.
        if (preDay != SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.Day)
        {
            if (gameData.CurrentWeeklyData == null)
            {
                return;
            }
            else if (gameData.GameTime.Day == gameData.CurrentWeeklyData.LimitDay && !gameData.IsMainMissionEnd)
            {
                ShowResult();
            }
            else if (gameData.GameTime.Day > gameData.CurrentWeeklyData.LimitDay && ExistNextMission())
            {
                ShowResult();
            }
        }
        preDay = SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.Day;
    }

    void ShowResult()
    {
        var gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        // Once main missions have ended, further triggers do nothing.
        if (gameData.IsMainMissionEnd)
        {
            return;
        }
        Action actionNext = null;
        var mainMission = gameData.CurrentWeeklyData.GetMissionData();
        // Failure continues with offset 101 and success with offset 100. The payout calls run
        // inside the continuation, so nothing is paid until the window invokes it.
        if (!gameData.ContainsSweets(mainMission))
        {
            actionNext = () => {
                ShowResult(101);
            };
            gameData.CurrentWeeklyData.MainMissionClear = false;
        }
        else
        {
            actionNext = () => {
                GetShopValue(mainMission);
                PayNut(mainMission);
                GetPrize(mainMission);
                ShowResult(100);
            };
            gameData.CurrentWeeklyData.MainMissionClear = true;
        }
        MainMissionAction(actionNext);
    }

    public void ShowMainMission(System.Action actionResult)
    {
        var window = SingletonMonoBehaviour<TestGameController>.Instance.PopupWindow.MainMissionWindow;
        window.Show(actionResult);
    }

    /// <summary>
    /// The next ID is MainMissionID + offset, and an ID ending in 2 is stepped down by 1. From
    /// 1000, success looks for 1100 and failure for 1101; from 1101, failure gives 1202 and then
    /// 1201. The same nextCode is computed for every entry, and the last match wins. With no match,
    /// IsMainMissionEnd is set.
    /// </summary>
    void ShowResult(int offset)
    {
        var gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        Action actionNext = null;
        actionNext = () => {
            MainMissionMasterData.Param param = null;
            foreach (MainMissionMasterData.Param data in TestMasterData.MainMissionMasterDataList)
            {
                Debug.Log("" + data.ID + ":" + (gameData.CurrentWeeklyData.MainMissionID + offset));
                int nextCode = gameData.CurrentWeeklyData.MainMissionID + offset;
                if (nextCode % 10 == 2)
                {
                    nextCode -= 1;
                }
                if (nextCode == data.ID)
                {
                    param = data;
                }
            }
            
            if (param != null)
            {
                gameData.WeeklyDataList.Add(new WeeklyData(param));
            }
            else
            {
                SingletonMonoBehaviour<TestGameController>.Instance.Data.IsMainMissionEnd = true;
            }
        };
        WeeklyAction(actionNext);
    }

    public bool ExistNextMission()
    {
        var gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        // Counts master entries with an ID of at least the current ID + 100, e.g. 1201 or higher
        // when the current ID is 1101.
        int num = TestMasterData.MainMissionMasterDataList.FindAll(x => x.ID >= gameData.CurrentWeeklyData.MainMissionID + 100).Count;
        return (num > 0);
    }

    public void ShowWeekly(System.Action actionNext)
    {
        var window = SingletonMonoBehaviour<TestGameController>.Instance.PopupWindow.WeeklyResult;
        window.Show(actionNext);
    }

    public void AddMainMission()
    {
    }

    public void AddMission()
    {
        // No mission is created while the controller is loading.
        if (SingletonMonoBehaviour<TestGameController>.Instance.IsLoading)
        {
            return;
        }

        var gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        // At most three open missions; further calls return without adding.
        if (gameData.MissionList.Count >= 3)
        {
            return;
        }

        List<MissionMasterData.Param> paramList = new List<MissionMasterData.Param>();
        foreach (MissionMasterData.Param data in TestMasterData.MissionMasterDataList)
        {
            // Min is inclusive and Max exclusive.
            if (gameData.ShopValue >= data.Min && gameData.ShopValue < data.Max)
            {
                paramList.Add(data);
            }
        }
        if (paramList.Count > 0)
        {
            float probPerPool = 1.0f / (paramList.Count);
            float random = UnityEngine.Random.value;
            // Same uniform pick as CreateCreature, with Min clamping a roll of exactly 1.
            int index = Mathf.Min((int)(random / probPerPool), paramList.Count - 1);
            MissionData data = new MissionData(paramList[index]);
            SingletonMonoBehaviour<TestGameController>.Instance.Data.MissionList.Add(data);
        }
    }

    public void Test()
    {
        AddMission();
    }

    public void CompliteMission(int index)
    {
        var gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        var mission = gameData.MissionList[index];
        // Without the required sweets nothing changes and the mission stays open.
        if (!gameData.ContainsSweets(mission))
        {
            return;
        }
        // 評価を得る
        GetShopValue(mission);
        // 材料を消費して
        PayNut(mission);
        // 報酬を得て
        GetPrize(mission);
        // 依頼を完了する
        gameData.MissionList.Remove(mission);
        // Needs a current weekly record, as AddShopValue and AddCoin do.
        gameData.CurrentWeeklyData.MissionNum ++;
        gameData.CurrentWeeklyData.MissionComplite ++;
    }

    /// <summary>
    /// For each required sweets ID, clears the first matching slot, searching the bag, then goods,
    /// then storage. A repeated ID takes a separate slot each time, and an ID found nowhere removes
    /// nothing.
    /// </summary>
    public void PayNut(MissionData mission)
    {
        var gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        foreach (var sweetsID in mission.SweetsIDList)
        {
            bool isExist = false;
            
            for (int i = 0; i < gameData.BagList.Count; ++i)
            {
                var data = gameData.BagList[i];
                if (sweetsID == data.ID)
                {
                    gameData.BagList[i] = new SweetsData();
                    isExist = true;
                    break;
                }
            }
            if (isExist)
            {
                continue;
            }

            for (int i = 0; i < gameData.GoodsList.Count; ++i)
            {
                var data = gameData.GoodsList[i];
                if (sweetsID == data.ID)
                {
                    gameData.GoodsList[i] = new SweetsData();
                    isExist = true;
                    break;
                }
            }
            if (isExist)
            {
                continue;
            }

            for (int i = 0; i < gameData.StorageList.Count; ++i)
            {
                var data = gameData.StorageList[i];
                if (sweetsID == data.ID)
                {
                    gameData.StorageList[i] = new SweetsData();
                    isExist = true;
                    break;
                }
            }
        }
    }

    public void GetPrize(MissionData mission)
    {
        var gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        // An AddCoin of -1 means the reward is worked out from recipe prices by GetCoinCount.
        if (mission.AddCoin != -1)
        {
            gameData.AddCoin(mission.AddCoin);
        }
        else
        {
            gameData.AddCoin(GetCoinCount(mission));
        }
    }

    /// <summary>
    /// Adds up Price from the first sheet of the cooking master data for each required ID and pays
    /// 1.5 times that, floored. Prices 10 and 15 give 25 and a reward of 37. IDs not found add 0.
    /// </summary>
    public int GetCoinCount(MissionData mission)
    {
        var gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        int sum = 0;
        foreach (var sweetsID in mission.SweetsIDList)
        {
            var sweetsList = SingletonMonoBehaviour<TestGameController>.Instance.MasterData.CookingMasterDataBase.sheets[0].list;
            foreach (var sweets in sweetsList)
            {
                if (sweets.ID == sweetsID)
                {
                    sum += sweets.Price;
                    break;
                }
            }
        }
        return Mathf.FloorToInt(sum * 1.5f);
    }

    public void GetShopValue(MissionData mission)
    {
        var gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        // Built only to carry the mission's CreatureID into AddShopValue.
        var creature = new CreatureData();
        creature.ID = mission.CreatureID;
        // An AddShopValue of -1 means the value is derived: required IDs other than -1 that are
        // found in the bag are counted, and the count × 1.5 is floored, so 3 gives 4. Both callers
        // run this before PayNut, so the sweets are still in the bag when counted.
        if (mission.AddShopValue != -1)
        {
            gameData.AddShopValue(creature, mission.AddShopValue);
        }
        else
        {
            int num = 0;
            foreach (var sweetsID in mission.SweetsIDList)
            {
                for (int i = 0; i < gameData.BagList.Count; ++i)
                {
                    var data = gameData.BagList[i];
                    if (sweetsID != -1 && sweetsID == data.ID)
                    {
                        ++num;
                        break;
                    }
                }
            }

            gameData.AddShopValue(creature, Mathf.FloorToInt(num * 1.5f));
        }
    }
}
