/*
 * Weekly result panel. Show fills the labels from CurrentWeeklyData, stores the callback and
 * reveals ViewTop, and Tap hides the panel and invokes the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class UI_WeeklyResult : MonoBehaviour
{
    [SerializeField]
    private Text MainMissionResult;

    [SerializeField]
    private Text SubMissionResult;

    [SerializeField]
    private Text Sales;

    [SerializeField]
    private Text ShopValue;

    [SerializeField]
    private Text Lost;

    public GameObject ViewTop;
    private Action actionResult;

    public void Show(System.Action result)
    {
        TestGameData GameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        WeeklyData data = GameData.CurrentWeeklyData;

        MainMissionResult.text = (data.MainMissionClear ? "成功" : "失敗");
        // Completed over total sub missions, e.g. "2/3".
        SubMissionResult.text = "" + GameData.CurrentWeeklyData.MissionComplite + "/" + GameData.CurrentWeeklyData.MissionNum;
        Sales.text = "" + GameData.CurrentWeeklyData.Sale;
        ShopValue.text = "" + GameData.CurrentWeeklyData.ShopValue;
        Lost.text = "" + GameData.CurrentWeeklyData.Dust;       

        // Each Show replaces the previous callback.
        actionResult = result;
        ViewTop.SetActive(true);
    }

    public void Tap()
    {
        ViewTop.gameObject.SetActive(false);
        // A null callback only hides the panel.
        if (actionResult != null) { actionResult();}
    }
}
