/*
 * Registers ShowMainMission and ShowWeekly as MissionManager's callbacks, stores the result-screen
 * setup in act, and runs it from Update once no patissier level-up is in progress. Each frame it
 * also asks MissionManager to check mission limits. NextTrigger advances the window's animator and
 * counts the steps, and on the third step it restores the time scale and ends the pause.
 */
using UnityEngine;
/// <summary>
/// 結果画面、告知の表示、依頼書の作成を行う。依頼書はMissionManagerで作成をおこなう
/// </summary>
public class MissionResultManager : SingletonMonoBehaviour<MissionResultManager> {

    [SerializeField]
    MissionManager missionManager = default;

    [SerializeField]
    MissionResultWindow missionResultWindow = default;

    System.Action act = null;

    int triggerCount = 0;
    
    // Use this for initialization
    void Start() {
        missionManager.MainMissionAction = ShowMainMission;
        missionManager.WeeklyAction = ShowWeekly;
    }

    // Update is called once per frame
    void Update() {

        missionManager.CheckMissionLimit();

        if (act != null && !SingletonMonoBehaviour<PatissierManager>.Instance.NowLevelUp) {

            // Time is frozen before the queued action runs when the main mission was cleared; the
            // FinishedAction callbacks set it back to 1.
            if (SingletonMonoBehaviour<TestGameController>.Instance.Data.CurrentWeeklyData.MainMissionClear) {
                //メインミッションクリア
                Time.timeScale = 0.0f;
            }

            act();
            // Cleared after running, so the queued result setup runs only once.
            act = null;

        }

    }

    //ミッションが成功した週の依頼書の切り替わるタイミングでの処理
    public void ShowMainMission(System.Action actionResult) {

        act = () => {
            missionResultWindow.SetData();
            // The count restarts at 0 and the NextTrigger call below makes it 1, so two more
            // NextTrigger calls reach 3 and install the resume callback.
            triggerCount = 0;
            NextTrigger();
            missionResultWindow.ActionResult = actionResult;
            missionResultWindow.ActionResult2 = () => {
                Animator animClear = missionResultWindow.GetComponent<Animator>();
                animClear.SetTrigger("Trigger");
                missionResultWindow.GetComponent<AnimationChecker>().FinishedAction = () => {
                    Time.timeScale = 1.0f;
                    SingletonMonoBehaviour<PauseManager>.Instance.EndPause();
                };
            };
            SingletonMonoBehaviour<PauseManager>.Instance.StartPause();
        };


    }

    //依頼書が切り替わるタイミングでの処理
    public void ShowWeekly(System.Action actionNext) {

        missionResultWindow.ActionNext = actionNext;
    }

    /// <summary>
    /// リザルト画面、依頼書の切り替わる時のアニメーション
    /// </summary>
    /// <param name="isMainMissionEnd"></param>
    public void NextTrigger(bool isMainMissionEnd = false) {
        Animator animClear = missionResultWindow.GetComponent<Animator>();
        animClear.SetTrigger(isMainMissionEnd ? "EndTrigger" : "Trigger");
        triggerCount++;
        // Only the call that reaches exactly 3 assigns FinishedAction; later calls in the same
        // sequence leave it as set.
        if (triggerCount == 3) {
            missionResultWindow.GetComponent<AnimationChecker>().FinishedAction = () => {
                Time.timeScale = 1.0f;
                SingletonMonoBehaviour<PauseManager>.Instance.EndPause();
            };
        }
    }

    public bool ExistNextMission() {
        return missionManager.ExistNextMission();
    }
} 
