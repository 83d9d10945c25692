/*
 * Fills the weekly result screen from the current WeeklyData and lets the controller OK button
 * click the first Button under viewTop while the screen is foremost. SetData writes the success or
 * failure text, the creature sprite and the weekly figures, and hooks up the OK button. Clicking
 * OK runs ActionResult, advances the animation through MissionResultManager, runs ActionNext, and
 * then fills the next-mission panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Assertions;

/// <summary>
/// 結果画面のui管理
/// </summary>
public class MissionResultWindow : MonoBehaviour {


    [SerializeField]
    SwitchingText mainMissionResult = default;

    [SerializeField]
    Image character = default;
    
    [SerializeField]
    SwitchingText mainMissionDesc = default;

    [SerializeField]
    public GameObject viewTop = default;

    [SerializeField]
    SwitchingText mainMission = default;
    [SerializeField]
    SwitchingText subMission = default;
    [SerializeField]
    SwitchingText sales = default;
    [SerializeField]
    SwitchingText shopValue = default;
    [SerializeField]
    SwitchingText lost = default;

    [SerializeField]
    Image nextCharacter = default;

    [SerializeField]
    SwitchingText nextMainMissionDesc = default;



    [SerializeField]
    Button mainMissionOkButton = default;

    public System.Action ActionResult;

    public System.Action ActionResult2;

    public System.Action ActionNext;

    /// <summary>
    /// 最前面に表示されているかどうか
    /// </summary>
    bool isForeMost {
        get {
            return viewTop.activeSelf && viewTop == SingletonMonoBehaviour<UIManager>.Instance.GetForemostObj();
        }
    }

    void Update() {
        ControllerAction();
    }

    void ControllerAction() {
        if (!isForeMost) {
            return;
        }

        // The controller OK press is turned into a pointer click on the first Button found under
        // viewTop, so it runs the same onClick handlers as a mouse click.
        if (InputManager.OkButton()) {
            //Okボタン
            Button okButton = viewTop.GetComponentInChildren<Button>();
            if (okButton != null) {
                ExecuteEvents.Execute(okButton.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            }
        }
    }
    
    public void SetData() {
        TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        WeeklyData weekData = data.CurrentWeeklyData;
        MainMissionMasterData.Param param = weekData.MasterData;
        
        // A SweetsData with count 1 is built from the cooking entry whose ID matches the mission's
        // Sweets, only to get its Name for the description.
        SweetsData sweetsData = new SweetsData(TestMasterData.CookingMasterDataList.Find(x => x.ID == param.Sweets), 1);
        
        if (weekData.MainMissionClear) {
            mainMissionResult.Format("MISSION_SUCCESS");
            mainMission.Format("WEEKLY_SUCCESS");
            mainMissionDesc.Format("MAIN_MISSION", param.Option1, sweetsData.Name, param.Num);
        }
        else {
            mainMissionResult.Format("MISSION_FAILED");
            mainMission.Format("WEEKLY_FAILURE");
            mainMissionDesc.Format("STORE_BIT");
        }

        character.sprite = TestMasterData.GetCreatureSprite(param.Creature);

        // Sub-missions are shown as completed over total; for example, 2 and 5 give "2/5".
        subMission.text = string.Empty + data.CurrentWeeklyData.MissionComplite + "/" + data.CurrentWeeklyData.MissionNum;
        sales.text = string.Empty + data.CurrentWeeklyData.Sale;
        shopValue.text = string.Empty + data.CurrentWeeklyData.ShopValue;
        lost.text = string.Empty + data.CurrentWeeklyData.Dust;

        mainMissionOkButton.onClick.AddListener(MainMissionOkButton_OnClick);

    }

    void SetNextData() {
        TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        WeeklyData weekData = data.CurrentWeeklyData;
        MainMissionMasterData.Param param = weekData.MasterData;
        
        nextCharacter.sprite = TestMasterData.GetCreatureSprite(param.Creature);

        SweetsData sweetsData = new SweetsData(TestMasterData.CookingMasterDataList.Find(x => x.ID == param.Sweets), 1);

        nextMainMissionDesc.Format("MAIN_MISSION", param.Option1, sweetsData.Name, param.Num);
    }

    public void MainMissionOkButton_OnClick() {
        // Listeners are removed first because SetData adds this handler again each time it runs.
        mainMissionOkButton.onClick.RemoveAllListeners();
        Debug.Log("MainMissionOkButtonの効果");
        ActionResult();

        // When no next mission exists, NextTrigger fires EndTrigger instead of Trigger.
        bool actionFinished = !SingletonMonoBehaviour<MissionResultManager>.Instance.ExistNextMission();

        SingletonMonoBehaviour<MissionResultManager>.Instance.NextTrigger(actionFinished);

        ActionNext();

        // SetNextData reads CurrentWeeklyData after ActionNext has run, so the next-mission panel
        // shows whichever week data is current at that point.
        SetNextData();
    }

    public void MainMissionOkButton_OnClick2() {

        // ActionResult2 is assigned in MissionResultManager.ShowMainMission; it fires Trigger,
        // then restores the time scale and ends the pause when the animation finishes.
        ActionResult2();

    }

    public void OkButton_OnClick() {
        SingletonMonoBehaviour<MissionResultManager>.Instance.NextTrigger();
    }

}
