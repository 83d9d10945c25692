/*
 * Handles a search trip on the shared TestGameData. Spots are opened in SearchSpotList, and a
 * search charges the spot's master Time and Cost, cut by the tools owned. Nuts are rolled per kind
 * from the spot's NutList. ActSearching runs time, nuts, HP and experience in that order, so the
 * rolls see the weather and hour as they are after the time has moved.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 探索の規則: 開いている場所、かかる時間と体力、見つかる木の実
/// Each search tool owned (200008..200011) cuts time and cost by 12.5%, as the spot window shows.
/// </summary>
public class SearchManager : SingletonMonoBehaviour<SearchManager>
{
    /// <summary>
    /// 最初から開いている場所の数
    /// </summary>
    private const int FIRST_SPOT_NUMBER = 4;

    /// <summary>
    /// 最初の4か所を開き、持っている地図の場所も開く
    /// </summary>
    public void OpenAllSpot()
    {
        TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        for (int i = 0; i < FIRST_SPOT_NUMBER; i++)
        {
            // Writes by index, so SearchSpotList must already hold every spot (NewGame fills it to
            // the master spot count); spots are only set to 1, never closed.
            data.SearchSpotList[i] = 1;
        }
        CheckMap();
    }

    /// <summary>
    /// 地図 (200004..200007) を持っていたら、その場所 (5か所目以降) を開く
    /// </summary>
    public void CheckMap()
    {
        TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        for (int i = 0; i < ItemData.MAX_MAP; i++)
        {
            if (data.ContainsItem(ItemData.MAP + i))
            {
                // Map i opens spot 4 + i, so the third map (i = 2) opens spot 6; without the map
                // the spot is left as it was.
                data.SearchSpotList[FIRST_SPOT_NUMBER + i] = 1;
            }
        }
    }

    private float GetToolRate()
    {
        // Example: two tools give 1 - 2 * 0.125 = 0.75, so a Time of 60 becomes 45; the int casts
        // in AddTime and AddHp drop any fraction.
        return 1 - SingletonMonoBehaviour<Wrap_SearchManager>.Instance.GetToolItemNumber() * 0.125f;
    }

    public void AddTime(int spot)
    {
        SearchMasterData.Param param = TestMasterData.SearchMasterDataList[spot];
        SingletonMonoBehaviour<TestGameController>.Instance.Data.AddTime((int)(param.Time * GetToolRate()));
    }

    public void AddHp(int spot)
    {
        SearchMasterData.Param param = TestMasterData.SearchMasterDataList[spot];
        SingletonMonoBehaviour<TestGameController>.Instance.Data.AddHp(-(int)(param.Cost * GetToolRate()));
    }

    /// <summary>
    /// 成功率 (%): 探索レベルの整数部が 10% ずつ、端数の経験値が次のレベルまでを埋める (探索画面の表示と同じ)
    /// </summary>
    private int GetSuccessPercent(int spot)
    {
        float levelValue = SingletonMonoBehaviour<TestGameController>.Instance.Data.SearchLevelList[spot];
        int level = (int)levelValue;
        int percentRemainder = Mathf.RoundToInt((levelValue - level) * 1000);
        // Example: 1.004 gives level 1 and remainder 4, and 4 * (10 / 2) = 20, so 10 + 20 = 30%.
        // Random.Range(0, 100) gives 0..99, so 100 or more always succeeds and 0 never does.
        return level * 10 + (int)(percentRemainder * (1.0f / (level + 1) * 10));
    }

    /// <summary>
    /// 木の実の種類ごとの数。NutList の数だけ、天気 (ConditionList) と時間帯 (HourTypeList) の倍率をかけて
    /// 成功率で抽選する。倍率が 0 の天気や時間帯には何も見つからない
    /// </summary>
    public List<int> GetNutList(int spot)
    {
        SearchMasterData.Param param = TestMasterData.SearchMasterDataList[spot];
        TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        int factor = param.ConditionList[data.Weather] * param.HourTypeList[data.GameTime.HourType];
        int percent = GetSuccessPercent(spot);

        List<int> nutList = new List<int>();
        for (int i = 0; i < param.NutList.Count; i++)
        {
            int count = 0;
            // Each master count is multiplied by both rates: 3 nuts with weather rate 2 and hour
            // rate 1 give 6 rolls.
            for (int n = 0; n < param.NutList[i] * factor; n++)
            {
                if (Random.Range(0, 100) < percent)
                {
                    count++;
                }
            }
            nutList.Add(count);
        }
        return nutList;
    }

    /// <summary>
    /// 何も見つからなかったときは、その場所で一番多く採れる木の実を1つ渡す
    /// </summary>
    public List<int> Relief_GetNuts_AllZero(int spot, List<int> nutList)
    {
        if (nutList.Exists(n => n > 0))
        {
            return nutList;
        }
        List<int> masterNutList = TestMasterData.SearchMasterDataList[spot].NutList;
        // IndexOf returns the first index holding the maximum, so on a tie the earliest nut wins;
        // the caller's list is changed in place.
        nutList[masterNutList.IndexOf(Mathf.Max(masterNutList.ToArray()))] = 1;
        return nutList;
    }

    public void AddNuts(List<int> nutList)
    {
        TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        for (int i = 0; i < nutList.Count; i++)
        {
            data.NutList[i] += nutList[i];
        }
    }

    /// <summary>
    /// 演出なしで一度に探索する: 時間、木の実、体力、経験値
    /// </summary>
    public void ActSearching(int spot)
    {
        AddTime(spot);
        AddNuts(Relief_GetNuts_AllZero(spot, GetNutList(spot)));
        AddHp(spot);
        SingletonMonoBehaviour<TestGameController>.Instance.Data.AddSearchExp(spot, 1f);
    }
}
