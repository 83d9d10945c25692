/*
 * Opens the weekly main mission result window. It writes the mission text and a success or failure
 * title from the current weekly data. It shows one image per positive sweets ID in the mission and
 * shows the Batu object only on failure. The end action passed to Show is kept and run after Tap
 * hides the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_MainMissionWindow : MonoBehaviour
{
    public GameObject ViewTop;
    [SerializeField]
    private Text Title;
    [SerializeField]
    private Text Message;
    [SerializeField]
    private Button Button;
    [SerializeField]
    private GameObject Batu;

    [SerializeField]
    private List<Image> SweetsImageList = new List<Image>();

    private System.Action EndAction;

    public void Show(System.Action endAction)
    {
        TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;

        WeeklyData weeklyData = data.CurrentWeeklyData;

        Message.text = "" + weeklyData.MasterData.Option1 + "日目までに" + weeklyData.MasterData.Option0 + "を" + weeklyData.MasterData.Num + "個用意する";

        EndAction = endAction;

        if (weeklyData.MainMissionClear)
        {
            Title.text = "ミッション成功";
        }
        else
        {
            Title.text = "ミッション失敗";
        }

        // All images are hidden first so that slots past the mission's sweets list don't keep
        // images from an earlier showing. SweetsImageList needs at least as many entries as
        // SweetsIDList.
        foreach (var obj in SweetsImageList)
        {
            obj.gameObject.SetActive(false);
        }

        MissionData mission = weeklyData.GetMissionData();

        for (int i = 0; i < mission.SweetsIDList.Count; i++)
        {
            if (mission.SweetsIDList[i] > 0)
            {
                SweetsImageList[i].sprite = TestMasterData.GetSweetsSprite(mission.SweetsIDList[i]);
                SweetsImageList[i].gameObject.SetActive(true);
            }
            else
            {
                SweetsImageList[i].gameObject.SetActive(false);
            }
        }

        Batu.SetActive(!weeklyData.MainMissionClear);

        ViewTop.SetActive(true);
    }

    public void Tap()
    {
        ViewTop.gameObject.SetActive(false);

        if (EndAction != null)
        {
            EndAction();
        }
    }
}
