/*
 * Runs one cooking action against the shared game data held by the TestGameController singleton,
 * and at Awake builds one UI_CookCommand button for each cooking master-data entry. ActCooking
 * calls its steps in a fixed order. PayCost takes HP and advances time, Cook removes nuts and
 * rolls for success, AddBag stores the sweets, GetExp awards experience, SendMessage reports the
 * outcome, and the controller then checks HP. Cook returns null on failure, and the later steps
 * branch on that result. Every step reads and writes the same TestGameData, so the order decides
 * which values each step sees.
 */
using System.Collections.Generic;
using UnityEngine;

public class CookingManager : SingletonMonoBehaviour<CookingManager>
{
    /// <summary>
    /// Parent of the instantiated command buttons; if this or BasePrefab is unset, Awake builds no
    /// buttons.
    /// </summary>
    public GameObject ButtonTop;
    public UI_CookCommand BasePrefab;
    /// <summary>
    /// Filled in master-data order, so a button's position here matches its Index.
    /// </summary>
    public List<UI_CookCommand> CookCommandList = new List<UI_CookCommand>();

    // Use this for initialization
    void Awake()
    {
        // A missing reference leaves CookCommandList empty instead of throwing.
        if (ButtonTop == null || BasePrefab == null)
        {
            return;
        }

        for (int i = 0; i < TestMasterData.CookingMasterDataList.Count; ++i)
        {
            var com = Instantiate(BasePrefab);
            com.transform.SetParent(ButtonTop.transform);
            com.gameObject.SetActive(true);
            // Ties the button to the master-data entry at the same position.
            com.Index = i;
            CookCommandList.Add(com);
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// index must be a valid position in TestMasterData.CookingMasterDataList; num is the batch
    /// size passed to each step.
    /// </summary>
    public void ActCooking(int index, int num)
    {
        var cookingData = TestMasterData.CookingMasterDataList[index];

        // 料理の前払いデータ
        PayCost(cookingData, num);
        // 料理した結果
        var sweets = Cook(cookingData, num);
        // 結果を格納
        AddBag(sweets, cookingData, num);
        // 経験値を取得
        GetExp(cookingData, sweets);

        // メッセージを表示
        SendMessage(cookingData, sweets, num);

        // Runs after PayCost has lowered HP, so the controller sees the HP left after cooking.
        SingletonMonoBehaviour<TestGameController>.Instance.CheckHp();
    }

    // 料理の前払いデータ
    public void PayCost(CookingMasterData.Param cookingData, int num, float rate = 1.0f)
    {
        // HP is charged once per call whatever num is; only nut use and bag output scale with num.
        var gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;

        // 体力を消費
        gameData.AddHp(-cookingData.Cost);

        // rate scales the cooking time and the result is truncated to int, e.g. a cooking time of
        // 90 with rate 0.5 adds 45, and the default 1.0 adds the full time.
        int addTime = (int)(gameData.GetCookingTime(cookingData) * rate);
        gameData.AddTime(addTime);
    }

    // 経験値を取得
    public void GetExp(CookingMasterData.Param cookingData, SweetsData sweets)
    {
        var gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        // Success value is Exp × ceil(sum of UseNutList), plus 5 if slot 9 is used, then × Time/60
        // and truncated. For example Exp 2 and nuts summing 2.5 give 2 × 3 = 6, slot 9 makes it
        // 11, and Time 90 gives 16.5, stored as 16.
        int getExpValue = 0;

        // 素材の量に比例する
        float sum = 0;
        foreach (var value in cookingData.UseNutList)
        {
            sum += value;
        }
        getExpValue = cookingData.Exp * Mathf.CeilToInt(sum);
        // Reads slot 9 directly, so UseNutList needs at least ten entries.
        if (cookingData.UseNutList[9] > 0)
        {
            getExpValue += 5;
        }

        // 作った時間に比例する
        float hour = (float)cookingData.Time / (60);
        getExpValue = (int)(getExpValue * hour);

        // On failure the computed value is thrown away and only the flat Exp is added.
        if (sweets != null)
        {
            gameData.CookingExp += getExpValue;
        }
        else
        {
            gameData.CookingExp += cookingData.Exp;
        }
    }

    // 料理する
    public SweetsData Cook(CookingMasterData.Param cookingData, int num)
    {
        // ナットを削る
        var gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        // Nuts are removed before the success roll, so a failed attempt still uses them. Each slot
        // loses ceil(use × num), e.g. 0.5 × 3 = 1.5 rounds up to 2. NutList must be at least as
        // long as UseNutList.
        for (var i = 0; i < cookingData.UseNutList.Count; ++i)
        {
            gameData.NutList[i] -= Mathf.CeilToInt(cookingData.UseNutList[i] * num);
        }

        // 失敗したら結果を生成しない
        if (CanCooking(cookingData))
        {
            // Always a count of 1; the batch size is applied in AddBag.
            return new SweetsData(cookingData, 1);
        }
        return null;
    }

    // 料理したお菓子を格納する
    public void AddBag(SweetsData sweets, CookingMasterData.Param cookingData, int num)
    {
        // A failed cook stores nothing.
        if (sweets == null)
        {
            return;
        }
        // Adds num separate single-count entries instead of one stacked entry; sweets is only used
        // here as the success flag.
        for (var i = 0; i < num; ++i)
        {
            SingletonMonoBehaviour<TestGameController>.Instance.Data.AddBag(new SweetsData(cookingData, 1));
        }
    }

    // お菓子の調理が成功するか
    bool CanCooking(CookingMasterData.Param cookingData)
    {
        // During an AdventureManager tutorial cooking always succeeds; with no AdventureManager
        // the random roll decides.
        if (SingletonMonoBehaviour<AdventureManager>.Instance != null && 
            SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
        {
            return true;
        }

        TestGameData gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        float rate = gameData.GetCookingRate(cookingData);
        // Random.value is in [0, 1] inclusive, so a rate of 1 or more always succeeds and a rate
        // of 0 succeeds only on a roll of exactly 0.
        float rand = Random.value;
        if (rand <= rate)
        {
            return true;
        }
        return false;
    }

    void SendMessage(CookingMasterData.Param cookingData, SweetsData sweets, int num)
    {
        // One label per nut slot, in UseNutList order; the loop stops at index 9, so the trailing
        // empty entry is never read.
        var symbolList = new List<string>
        {
            "  白 : ",
            "  橙 : ",
            "  赤 : ",
            "  黄 : ",
            "  紫 : ",
            "  青 : ",
            "  茶 : ",
            "  水 : ",
            "  桃 : ",
            "  黒 : ",
            string.Empty
        };
        string message = string.Empty;
        if (sweets != null)
        {
            for (int i = 0; i < 10; ++i)
            {
                if (cookingData.UseNutList[i] > 0)
                {
                    // The amount for all num sweets, as Cook removes it.
                    message += symbolList[i] + Mathf.CeilToInt(cookingData.UseNutList[i] * num);
                }
            }
            message = message + "　を消費して" + sweets.Name + "を " + num + "個 作りました";
        }
        else
        {
            message = "料理に失敗しました";
        }
        SingletonMonoBehaviour<TestGameController>.Instance.ShowMessage(message);
    }
}
