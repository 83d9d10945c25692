/*
 * Writes the current weekly main mission as day, target and count text. It checks every frame but
 * rebuilds the text only when the mission ID changes, and does nothing while no weekly data
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_MainMission : MonoBehaviour
{
    public Text Text;

    private int currentMainMissionID = -1;

	void Start ()
    {

    }
	
	void Update ()
    {
        TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;

		if( data.CurrentWeeklyData != null )
        {
            if(currentMainMissionID != data.CurrentWeeklyData.MainMissionID)
            {
                MainMissionMasterData.Param param = data.CurrentWeeklyData.MasterData;

                Text.text = "" + param.Option1 + "日目までに" + param.Option0 + "を" + param.Num + "個用意する";

                currentMainMissionID = data.CurrentWeeklyData.MainMissionID;
            }
        }
	}
}
