/*
 * Spawns visiting creatures as in-game hours pass and settles what they pay for sweets. CheckVisit
 * subscribes to the total hour of the shared game time. On each change it calls VisitGuest for the
 * current hour. After a jump of two or more hours it also gives the previous hour a live visit and
 * settles the hours before it through VisitedGuest. CheckTime limits all of these to hours 6 to
 * 21. Each visit rolls up to MAX_VISITOR guests against a rate from GetGuestRate, and
 * GetCreatureList builds a weighted ID pool that grows with RaceDataList counts. currentTotalHour
 * carries the last seen hour between callbacks.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class GuestManager : SingletonMonoBehaviour<GuestManager>
{
    public GameObject ViewTop;
    /// <summary>
    /// GetComponentsInChildren is called without includeInactive, so only children active at Awake
    /// are collected.
    /// </summary>
    public List<UI_Creature> GuestList = new List<UI_Creature>();
    /// <summary>
    /// Last total hour handled by the subscription; the new hour minus this is the number of hours
    /// that passed.
    /// </summary>
    public int currentTotalHour;

    /// <summary>
    /// Upper bound on guest rolls per visit.
    /// </summary>
    const int MAX_VISITOR = 5;

    void Awake()
    {
        if (ViewTop == null)
        {
            return;
        }
        UI_Creature[] arr = ViewTop.GetComponentsInChildren<UI_Creature>();
        foreach (var data in arr)
        {
            GuestList.Add(data);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Without ViewTop no subscription is made, so no guest arrives on its own.
        if (ViewTop == null)
        {
            return;
        }

        CheckVisit();
    }


    /// <summary>
    /// When Action is given, it receives each new guest plus a callback that must be invoked before
    /// the next roll can run; without it the rolls go on at once. AddTo ties the subscription to
    /// this GameObject's lifetime.
    /// </summary>
    public void CheckVisit(System.Action<CreatureData, System.Action> Action = null)
    {
        this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.GetTotalHour()).
            Subscribe(x =>
            {
                // During a tutorial currentTotalHour is not updated either, so hours spent in the
                // tutorial count as passed at the first callback after it.
                if (SingletonMonoBehaviour<AdventureManager>.Instance != null && SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
                {
                    return;
                }
                var time = SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime;

                var hour = time.GetTotalHour();
                // Before the controller is initialised only the baseline hour is recorded, so the
                // jump from a load is not counted as passed time.
                if (!SingletonMonoBehaviour<TestGameController>.Instance.IsInit)
                {
                    currentTotalHour = hour;
                    return;
                }

                int passedHour = hour - currentTotalHour;


                #region 複数時間が経過した時に実行する
                // Handles the hours strictly between the old and new hour. For example a jump of 4
                // gives offset -1 a live visit with addTime 60, settles offsets -3 and -2 through
                // VisitedGuest, and leaves offset 0 to the hourly block below. A jump of exactly 1
                // runs only the hourly block.
                if (passedHour >= 2)
                {
                    if (CheckTime(time, -1))
                    {
                        VisitGuest(Action, 60);
                    }
                    for (int i = 0; i < passedHour - 2; ++i)
                    {
                        if (CheckTime(time, -passedHour + 1 + i))
                        {
                            VisitedGuest();
                        }
                    }
                }
                #endregion

                #region 一時間ごとに実行する
                // Also runs when passedHour is 0 or negative, because only the catch-up block
                // checks the size of the jump.
                if (CheckTime(time,0))
                {
                    VisitGuest(Action);
                }
                #endregion

                currentTotalHour = hour;
            }).AddTo(this.gameObject);

    }

    public bool CheckTime(GameTime time, int offset)
    {
        int visitTime = time.WhatTime(offset);
        // Hours 6 through 21 inclusive allow visits; all others return false.
        if (visitTime > 21 || 6 > visitTime)
        {
            return false;
        }
        return true;
    }

    float GetGuestRate()
    {
        // The base rate is ShopValue/500 + 0.2, e.g. ShopValue 150 gives 0.5. Each owned listed
        // item adds its bonus, and a total above 1 makes several guests likely.
        float guestRate = (SingletonMonoBehaviour<TestGameController>.Instance.Data.ShopValue / 500.0f) + 0.2f;
        if (SingletonMonoBehaviour<TestGameController>.Instance.Data.ContainsItem(200000))
        {
            guestRate += 0.4f;
        }
        if (SingletonMonoBehaviour<TestGameController>.Instance.Data.ContainsItem(200001))
        {
            guestRate += 0.6f;
        }
        if (SingletonMonoBehaviour<TestGameController>.Instance.Data.ContainsItem(200002))
        {
            guestRate += 0.8f;
        }
        if (SingletonMonoBehaviour<TestGameController>.Instance.Data.ContainsItem(200003))
        {
            guestRate += 1.0f;
        }

        return guestRate;
    }

    public void VisitGuest(System.Action<CreatureData, System.Action> Action, int addTime = 0)
    {
        float guestRate = GetGuestRate();
        var singleTask = new SingleTask();
        for (int i = 0; i < MAX_VISITOR; ++i)
        {
            singleTask.Add((onEnded) =>
            {
                // guestRate is captured once and shared by all the queued rolls, and each arrival
                // lowers it by 1. With a rate of 1.5 the first roll always passes, and the
                // following rolls then pass with chance 0.5 until another arrival.
                if (guestRate > 0)
                {
                    // When the guest list is at MAX_GUEST the roll fails without lowering the
                    // rate.
                    if (Random.value <= guestRate && SingletonMonoBehaviour<TestGameController>.Instance.Data.CountGuest() < TestGameData.MAX_GUEST)
                    {
                        // addTime is forwarded to the new creature's PassedTime; the catch-up
                        // visit passes 60.
                        CreatureData data = CreateCreature(addTime);
                        SingletonMonoBehaviour<TestGameController>.Instance.Data.AddGuest(data);
                        guestRate--;

                        if (Action != null)
                        {
                            Action(data, onEnded);
                        }
                        else
                        {
                            onEnded();
                        }
                        return;
                    }
                }
                // Every path ends by calling onEnded, either directly or through Action.
                onEnded();
            });
        }
        singleTask.Play();
    }

    public void VisitedGuest()
    {
        // Settled hours use no random roll. The loop runs while the rate is positive, so the
        // number of guests is ceil(rate) capped at MAX_VISITOR, e.g. 1.3 gives 2. These creatures
        // are not added to the guest list; each just calls BuySweets on the game data.
        float guestRate = GetGuestRate();
        for (int i = 0; i < MAX_VISITOR; ++i)
        {
            if (guestRate <= 0)
            {
                break;
            }
            CreatureData data = CreateCreature();
            data.BuySweets(SingletonMonoBehaviour<TestGameController>.Instance.Data);
            --guestRate;
        }
    }

    /// <summary>
    /// The pool starts with 24 entries, four for each of six base IDs. Each race index adds one
    /// entry per threshold it strictly exceeds (3, 15, 30, 50, 75). For example RaceDataList[0] =
    /// 20 adds 401001 and 401002, giving 26 entries.
    /// </summary>
    List<int> GetCreatureList()
    {
        List<int> list = new List<int>();
        AddCreatureID(list, 401000, 4);
        AddCreatureID(list, 402000, 4);
        AddCreatureID(list, 403000, 4);
        AddCreatureID(list, 404000, 4);
        AddCreatureID(list, 405000, 4);
        AddCreatureID(list, 406000, 4);
        var gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        for (int i = 0; i < 6; ++i)
        {
            // RaceDataList needs at least six entries.
            if (gameData.RaceDataList[i] > 3)
            {
                AddCreatureID(list, 401001 + i * 1000, 1);
            }
        }
        for (int i = 0; i < 6; ++i)
        {
            if (gameData.RaceDataList[i] > 15)
            {
                AddCreatureID(list, 401002 + i * 1000, 1);
            }
        }
        for (int i = 0; i < 6; ++i)
        {
            if (gameData.RaceDataList[i] > 30)
            {
                AddCreatureID(list, 401003 + i * 1000, 1);
            }
        }
        for (int i = 0; i < 6; ++i)
        {
            if (gameData.RaceDataList[i] > 50)
            {
                AddCreatureID(list, 401004 + i * 1000, 1);
            }
        }
        for (int i = 0; i < 6; ++i)
        {
            if (gameData.RaceDataList[i] > 75)
            {
                AddCreatureID(list, 401005 + i * 1000, 1);
            }
        }

        return list;
    }

    void AddCreatureID(List<int> list, int id, int num = 1)
    {
        for (int i = 0; i < num; ++i)
        {
            list.Add(id);
        }
    }

    CreatureData CreateCreature(int addTime = 0)
    {
        List<int> list = GetCreatureList();

        // Uniform pick with index = floor(random × Count); Min clamps a roll of exactly 1, which
        // would otherwise give Count. With 26 entries a roll of 0.5 gives 13. A base ID holds four
        // slots, so it is four times as likely as a single unlocked ID.
        float probPerPool = 1.0f / (list.Count);
        float random = Random.value;
        int index = Mathf.Min((int)(random / probPerPool), list.Count - 1);

        CreatureData data = new CreatureData();
        data.ID = list[index];
        data.PassedTime.AddTime(0, 0, addTime);
        data.SetEvent(SingletonMonoBehaviour<TestGameController>.Instance.Data);
        return data;
    }

    // クリーチャーがお菓子を取る処理
    public void TakeSweets(CreatureData creatureData, SweetsData sweetsData)
    {
        var gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        // A positive favorite value pays the full Price and raises the shop value by 1. Zero pays
        // half with integer division, so a price of 5 gives 2. A negative value pays nothing and
        // lowers the shop value.
        var favoriteValue = creatureData.GetFavoriteValue(sweetsData.ID);
        if (favoriteValue > 0)
        {
            gameData.AddCoin(sweetsData.Price);
            gameData.AddShopValue(creatureData, 1);
            SingletonMonoBehaviour<TestGameController>.Instance.ShowMessage(creatureData.Name + "から" + sweetsData.Price + "金 獲得し評価が上がりました");
        }
        else if (favoriteValue == 0)
        {
            gameData.AddCoin(sweetsData.Price / 2);
            SingletonMonoBehaviour<TestGameController>.Instance.ShowMessage(creatureData.Name + "から" + sweetsData.Price / 2 + "金 獲得しました");
        }
        else
        {
            gameData.AddShopValue(creatureData, -1);
            SingletonMonoBehaviour<TestGameController>.Instance.ShowMessage(creatureData.Name + "は不機嫌です。評価が下がりました");
        }
    }

    // クリーチャーがイベントを発生する処理
    public void PlayEvent(CreatureData creatureData)
    {
        // ユーザにイベント発生を促す
        SingletonMonoBehaviour<TestGameController>.Instance.PopupWindow.ShowEvent(string.Empty + creatureData.Name + "のイベントが発生しました");

        // イベントが発生したデータを格納する
        SingletonMonoBehaviour<TestGameController>.Instance.Data.EventDataList.Add(new GameEventData(creatureData.EventID));
        // The GameEventData is built from EventID before EventID is overwritten with -1, so this
        // order must stay.
        creatureData.EventID = -1;

        // とりあえずナットでも上げておこう
        SingletonMonoBehaviour<TestGameController>.Instance.Data.NutList[0] += 5;
    }
}
