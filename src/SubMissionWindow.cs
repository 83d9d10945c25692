/*
 * Runs the sub-mission window, which shows one mission at a time from the game data's mission
 * list: the creature, the deadline, the required sweets and whether they are in stock. The
 * selected index lives in the sub-mission manager singleton. UniRx observers redraw the window
 * when that index, the game time, the animator's Active flag or the input mode changes. Changing
 * the selection plays a balloon animation, and an AnimationChecker switches the index partway
 * through. The flags nowChangeBalloon, nowClose and nowComplete keep changing, closing and
 * completing from overlapping. Each frame also compares the mission IDs with those of the previous
 * frame to detect list changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Collections;
using System.Collections.Generic;

public class SubMissionWindow : MonoBehaviour {

    [SerializeField]
    private Animator animator = null;
    /// <summary>
    /// Its MiddleAction and FinishedAction callbacks are replaced on every selection change, so
    /// only the latest change's callbacks remain.
    /// </summary>
    private AnimationChecker checker;
    [SerializeField]
    private GameObject viewTop = null;

    /// <summary>
    /// True from the start of CloseWindow until the hide finishes; blocks selection changes and
    /// completion meanwhile.
    /// </summary>
    private bool nowClose = false;

    /// <summary>
    /// Long-press timer for the horizontal stick, or null while the stick is released.
    /// </summary>
    private Coroutine pressCorutine = null;

    private bool isAxisInUse = false;
    /// <summary>
    /// Set by the long-press coroutine; it makes the arrow handlers change the index at once
    /// instead of animating.
    /// </summary>
    private bool isLongPush = false;
    
    [SerializeField] private OperationView select   = null;
    [SerializeField] private OperationView ok       = null;
    [SerializeField] private OperationView cancel   = null;
    [SerializeField] private OperationView help     = null;

    [SerializeField]
    private Image creature = null;
    [SerializeField]
    private List<Image> creatureList = new List<Image>();
    /// <summary>
    /// Mission IDs as they were at the end of the previous Update, compared against the current
    /// list to detect changes.
    /// </summary>
    private List<int> preMissionIdList = new List<int>();
    [SerializeField]
    private SwitchingText title1 = null;
    [SerializeField]
    private SwitchingText title2 = null;
    /// <summary>
    /// Whether a mission is currently shown; it controls help and OK availability.
    /// </summary>
    private bool isMission;
    [SerializeField]
    private SwitchingText time = null;
    [SerializeField]
    private List<Image> sweetsList = new List<Image>();

    [SerializeField]
    private Button button_Left = null;
    [SerializeField]
    private Button button_Right = null;

    [SerializeField]
    private SwitchingText completeText = null;
    [SerializeField]
    private Image notBuyImage = null;

    /// <summary>
    /// True while a selection change is in progress; CloseWindow and MissionComplete refuse to run
    /// meanwhile.
    /// </summary>
    private bool nowChangeBalloon = false;

    /// <summary>
    /// Blocks the arrow handlers from the midpoint of a change animation until it finishes, and
    /// during closing.
    /// </summary>
    private bool isButtonBlock = false;
    private bool nowComplete;

    public void PlaySe(float pitch)
    {
        AudioManager.Instance.PlaySE("CGM3_Cute_Chirpy_Button_02_3", 0, pitch);
    }

    private void Start() {
        // The checker has to be fetched here, before any touch listener or arrow handler assigns
        // its callbacks.
        checker = GetComponent<AnimationChecker>();

        //クリーチャーリストのタッチ関数登録
        AddCreatureListTouchAction();

        //選択中のミッションが変わったら
        this.gameObject.ObserveEveryValueChanged(x => Wrap_MissionManager_Sub.Instance.Index).
            Subscribe(x => {
                SetData(x);
                ChangeSelectCreature(x);
            }).AddTo(this.gameObject);
        //ゲーム内時間が変わったら
        this.gameObject.ObserveEveryValueChanged(_ => TestGameController.Instance.Data.GameTime.Total).
            Subscribe(x => {
                int index = Wrap_MissionManager_Sub.Instance.Index;
                SetData(index);
            }).AddTo(gameObject);
        //アクティブが変わったら
        this.gameObject.ObserveEveryValueChanged(x => this.animator.GetBool("Active")).
            Subscribe(x => {
                int index = Wrap_MissionManager_Sub.Instance.Index;
                SetData(index);
            }).AddTo(gameObject);
        //オペレーションごとの表示テキスト登録
        this.gameObject.ObserveEveryValueChanged(x => OperationManager.Instance.Operation).
            Subscribe(x => SetText(x)).
            AddTo(this.gameObject);
    }

    private bool isForeMost {
        get {
            return this.viewTop.activeSelf && this.viewTop == UIManager.Instance.GetForemostObj();
        }
    }

    private bool nowAnimation {
        get {
            return animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1;
        }
    }

    private void Update() {
        //ミッションの変化を検知して表示更新
        if (CheckUpdateMission()) {
            SetData(0);
            SetCreatureImage();
        }
        //以前のミッションリスト番号を記録
        preMissionIdList.Clear();
        foreach(MissionData data in TestGameController.Instance.Data.MissionList) {
            preMissionIdList.Add(data.ID);
        }

        // While the completion animation runs, all input is ignored.
        if (Wrap_MissionManager_Sub.Instance.NowCompliteAnimation) {
            return;
        }

        //キーボードマウスでの操作
        KeyMouseAction();
        //コントローラーでの操作
        ControllerAction();
    }

    private void KeyMouseAction() {
        
        // Mouse and keyboard input wait for any animation to finish.
        if (nowAnimation) {
            return;
        }
        //アクティブでないならチェックしない
        if (!isForeMost || HelpManager.Instance.IsHelp) {
            return;
        }
        if (Input.GetMouseButtonDown(1)) {
            CloseWindow();
        }
        //ヘルプ表示
        if (this.isMission && Input.GetKeyDown(KeyCode.H)) {
            ShowHelp();
        }
    }

    private void ControllerAction() {
        //フォアグラウンドでないならチェックしない
        if (!isForeMost || HelpManager.Instance.IsHelp) {
            return;
        }
        //左右矢印ボタンでクリーチャーの変更
        ControllerChangeGuest();
        if (nowAnimation) {
            return;
        }
        //Aボタンでミッションの完了
        if (InputManager.OkButton()) {
            MissionComplete();
        }
        //Bボタンでキャンセル
        if (InputManager.CancelButton()) {
            CloseWindow();
        }
        //Startボタンでヘルプの表示
        if (InputManager.StartButton() && this.isMission) {
            ShowHelp();
        }
    }

    private void CloseWindow() {
        // Closing is refused during a selection change or a completion. Otherwise input stays
        // blocked until the manager's hide callback ends the pause and clears the flags.
        if (this.nowChangeBalloon || nowComplete) {
            return;
        }
        nowClose = true;
        isButtonBlock = true;
        var task = new SingleTask();
        task.Add(onEnded => {
            Wrap_MissionManager_Sub.Instance.Hide(onEnded);
        });
        task.Play(() => {
            PauseManager.Instance.EndPause();
            this.isButtonBlock = false;
            nowClose = false;
        });
    }

    private void ControllerChangeGuest() {
        // Rounding ignores small tilts. For example, 0.4 gives 0, while 0.6 gives 1.
        float horizontal = Mathf.RoundToInt(InputManager.HorizontalRaw());
        if (horizontal != 0) {
            //長押し判定用コルーチンを開始
            if (pressCorutine == null) {
                pressCorutine = StartCoroutine(LongPushCoroutine());
            }
            if (!isAxisInUse) {
                if (horizontal == 1) {
                    this.Button_Right_OnClick();
                }
                else if (horizontal == -1) {
                    this.Button_Left_OnClick();
                }
                if (pressCorutine != null) {
                    isAxisInUse = true;
                }               
            }
        }
        if (horizontal == 0) {
            isAxisInUse = false;
            if (pressCorutine != null) {
                // Releasing the stick also ends long-press mode, so the next press animates again.
                isLongPush = false;
                StopCoroutine(pressCorutine);
                pressCorutine = null;
            }
        }
    }

    /// <summary>
    /// 長押し判定コルーチン
    /// </summary>
    private IEnumerator LongPushCoroutine() {
        // After 0.3 seconds of holding, long-press mode turns on and a step is re-armed every 0.14
        // seconds.
        yield return new WaitForSeconds(0.3f);
        while (true) {
            isLongPush = true;
            isAxisInUse = false;
            yield return new WaitForSeconds(0.14f);
        }
    }

    /// <summary>
    /// ヘルプパネル表示
    /// </summary>
    public void ShowHelp() {
        if (!HelpManager.Instance.IsHelp) {
            // Opens help panel "3b" unless a help panel is already showing.
            HelpManager.Instance.MakeHelpPanel(3 + "b", true);
        }
    }
    /// <summary>
    /// オペレーションごとの表示テキスト設定
    /// </summary>
    private void SetText(Operation operation) {
        select.SetData(OperationIcon.Stick_L, "SUBMISSION_SELECT");
        if (operation == Operation.Mouse) {
            ok.SetData(OperationIcon.Mouse_L, "SUBMISSION_OK");
            cancel.SetData(OperationIcon.Mouse_R, "SUBMISSION_CANCEL");
            help.SetData(OperationIcon.KeyBord_H, "HELP");
        }
        else {
            ok.SetData(OperationIcon.Button_A, "SUBMISSION_OK");
            cancel.SetData(OperationIcon.Button_B, "SUBMISSION_CANCEL");
            help.SetData(OperationIcon.Button_Start, "HELP");
        }
        // Visibility is re-applied after the labels, because it depends on both the input mode and
        // whether a mission is shown.
        ChangeUI();
    }

    /// <summary>
    /// ミッションの有無に応じてUIの表示を切り替えます
    /// </summary>
    public void ChangeUI() {
        // OK and help show only while a mission is displayed, and the select hint also needs
        // controller mode.
        ok.gameObject.SetActive(this.isMission);
        help.gameObject.SetActive(this.isMission);

        //マウスなら上下ボタン非表示
        if (OperationManager.Instance.Operation == Operation.Mouse) {
            select.gameObject.SetActive(false);
        }
        else {
            select.gameObject.SetActive(this.isMission);
        }
    }
    /// <summary>
    /// ミッションに変化があったならtrue
    /// </summary>
    private bool CheckUpdateMission() {
        TestGameData data = TestGameController.Instance.Data;
        // On the first frame the snapshot is empty, so any non-empty mission list counts as a
        // change.
        if (preMissionIdList.Count != data.MissionList.Count) {
            return true;
        }
        for (int i = 0; i < data.MissionList.Count; i++) {
            if(data.MissionList[i].ID != preMissionIdList[i]) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// リストの要素を設定
    /// </summary>
    private void SetCreatureImage() {
        TestGameData data = TestGameController.Instance.Data;
        // One icon per mission; slots beyond the mission count are hidden.
        for (int i = 0; i < creatureList.Count; i++) {
            if (i < data.MissionList.Count) {
                creatureList[i].sprite = TestMasterData.GetCreatureSprite(data.MissionList[i].CreatureID);
                creatureList[i].gameObject.SetActive(true);
            } else
            {
                creatureList[i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// クリーチャーリストのタッチ関数登録
    /// </summary>
    private void AddCreatureListTouchAction() {
        for (int i = 0; i < creatureList.Count; i++) {
            Button button = creatureList[i].GetComponent<Button>();
            // Clearing the listeners first keeps repeated calls from stacking duplicate handlers,
            // and index is copied so each closure keeps its own slot number.
            button.onClick.RemoveAllListeners();

            int index = i;
            button.onClick.AddListener(() => {
                // Clicking the icon that is already selected does nothing. Otherwise the balloon
                // animates toward that side, the index switches at the animation's midpoint and
                // the flags reset when it ends.
                if (this.nowAnimation || nowClose || nowComplete) {
                    return;
                }
                nowChangeBalloon = true;
                if (Wrap_MissionManager_Sub.Instance.Index > index) {
                    animator.SetBool("ChangeLeft", true);
                }
                else if (Wrap_MissionManager_Sub.Instance.Index < index) {
                    animator.SetBool("ChangeRight", true);
                }
                else {
                    nowChangeBalloon = false;
                    return;
                }
                checker.MiddleAction = () => {
                    Wrap_MissionManager_Sub.Instance.Index = index;
                };
                checker.FinishedAction = () => {
                    animator.SetBool("ChangeLeft", false);
                    animator.SetBool("ChangeRight", false);
                    nowChangeBalloon = false;
                };
            });
        }
    }
    /// <summary>
    /// 依頼内容設定
    /// </summary>
    public void SetData(int index) {
        //クリーチャー表示
        if (index >= 0) {
            // An index past the end of the list returns without changes and leaves the previous
            // display. A negative index shows the empty no-mission state.
            if (index > TestGameController.Instance.Data.MissionList.Count - 1) {
                return;
            }

            MissionData data = TestGameController.Instance.Data.MissionList[index];
            creature.sprite = TestMasterData.GetCreatureSprite(data.CreatureID);

            SetTitle(true);
            SetTime(data);
            SetSweets(data);
            ChangeButtonActive(index);
        }
        else {
            creature.sprite = null;

            SetTitle(false);
            SetTime(null);
            SetSweets(null);
            ChangeButtonActive(index);
        }

        ChangeTextState(index);
    }
    private void SetTitle(bool isMission) {
        string titleID = isMission ? "SUBMISSION_TITLE" : "SUBMISSION_TITLE_NOMISSION";
        title1.Format(titleID, string.Empty);
        // Alpha 0 hides the second title when there is no mission.
        title2.color = new Color(0.196f, 0.196f, 0.196f, isMission ? 1 : 0);
        this.isMission = isMission;
    }
    private void SetTime(MissionData missionData) {
        if (missionData == null) {
            time.color = new Color(0.196f, 0.196f, 0.196f, 0);
        }
        else {
            GameTime missionTime = missionData.Limit;
            // The deadline is the current game time plus the mission's limit. The day is shown
            // from 1 and the hour and minute as separate digits; for example, 09:05 passes 0, 9,
            // 0, 5. The limit's hours follow as the last argument.
            GameTime limitTime = new GameTime(TestGameController.Instance.Data.GameTime);
            limitTime.AddTime(missionTime.Day, missionTime.Hour, missionTime.Minute);
            time.Format("SUBMISSION_TIME", limitTime.Day + 1, limitTime.Hour / 10, limitTime.Hour % 10, limitTime.Minute / 10, limitTime.Minute % 10, missionTime.Hour);
            time.color = new Color(0.196f, 0.196f, 0.196f, 1);
        }
    }
    private void SetSweets(MissionData missionData) {
        if (missionData == null) {
            for (int i = 0; i < sweetsList.Count; i++) {
                sweetsList[i].gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < sweetsList.Count; i++) {
                // The sweets IDs are read by slot position, and -1 marks an empty slot. The
                // mission's list must be at least as long as sweetsList.
                if (missionData.SweetsIDList[i] != -1) {
                    sweetsList[i].sprite = TestMasterData.GetSweetsSprite(missionData.SweetsIDList[i]);
                    sweetsList[i].gameObject.SetActive(true);
                } else
                {
                    sweetsList[i].gameObject.SetActive(false);
                }
            }
        }
    }
    private void ChangeSelectCreature(int index) {
        for (int i = 0; i < creatureList.Count; i++) {
            // The selected icon is 114 units square and the others 78, so index -1 shrinks all of
            // them.
            int size = (i == index ? 114 : 78);
            creatureList[i].GetComponent<RectTransform>().sizeDelta = new Vector2(size, size);
        }
    }
    public void ChangeButtonActive(int index) {
        if (index >= 0) {
            // The left arrow hides on the first mission and the right one on the last, so a single
            // mission hides both.
            button_Left.gameObject.SetActive(index == 0 ? false : true);
            TestGameData data = TestGameController.Instance.Data;
            button_Right.gameObject.SetActive(index == data.MissionList.Count - 1 ? false : true);
        } else
        {
            button_Left.gameObject.SetActive(false);
            button_Right.gameObject.SetActive(false);
        }
    }

    private void ChangeTextState(int index) {
        if (index < 0) {
            return;
        }
        TestGameData data = TestGameController.Instance.Data;
        MissionData missionData = data.MissionList[index];
        // If the game data does not contain the required sweets, the complete text turns red and
        // the can't-buy image appears.
        bool isOK = data.ContainsSweets(missionData);
        completeText.color = (isOK ? new Color(0.196f, 0.196f, 0.196f, 1) : new Color(0.7f, 0, 0, 1));
        notBuyImage.gameObject.SetActive(!isOK);
    }

    public void Button_Left_OnClick() {
        if (!Wrap_MissionManager_Sub.Instance.IsIndexMin) {
            // Long-press mode skips the wait for the animation, but closing, completing and the
            // midpoint block still stop the change.
            if ((isLongPush == false && this.nowAnimation) || nowClose || nowComplete) {
                return;
            }
            if (isButtonBlock) {
                return;
            }
            nowChangeBalloon = true;
            // A second press while the change animation is still flagged, or a long press, changes
            // the index at once and drops the pending callbacks so the index is not changed twice.
            // Otherwise the animation starts and the index changes at its midpoint.
            if (animator.GetBool("ChangeLeft") || this.isLongPush) {
                animator.SetBool("ChangeLeft", false);
                Wrap_MissionManager_Sub.Instance.ChangeIndex(-1);
                checker.MiddleAction = null;
                checker.FinishedAction = null;
                nowChangeBalloon = false;
            }
            else {
                animator.SetBool("ChangeLeft", true);
                checker.MiddleAction = () => {
                    Wrap_MissionManager_Sub.Instance.ChangeIndex(-1);
                    this.isButtonBlock = true;
                };
                checker.FinishedAction = () => {
                    animator.SetBool("ChangeLeft", false);
                    this.isButtonBlock = false;
                    nowChangeBalloon = false;
                };
            }
        }
    }

    public void Button_Right_OnClick() {
        if (!Wrap_MissionManager_Sub.Instance.IsIndexMax) {
            if ((isLongPush == false && this.nowAnimation) || nowClose || nowComplete) {
                return;
            }
            if (isButtonBlock) {
                return;
            }
            nowChangeBalloon = true;
            // Mirrors the left handler: an already flagged change or a long press steps at once;
            // otherwise the animation applies the step at its midpoint.
            if (animator.GetBool("ChangeRight") || this.isLongPush) {
                animator.SetBool("ChangeRight", false);
                Wrap_MissionManager_Sub.Instance.ChangeIndex(1);
                checker.MiddleAction = null;
                checker.FinishedAction = null;
                nowChangeBalloon = false;
            }
            else {
                animator.SetBool("ChangeRight", true);
                checker.MiddleAction = () => {
                    Wrap_MissionManager_Sub.Instance.ChangeIndex(1);
                    this.isButtonBlock = true;
                };
                checker.FinishedAction = () => {
                    animator.SetBool("ChangeRight", false);
                    this.isButtonBlock = false;
                    nowChangeBalloon = false;
                };
            }
        }
    }

    public void OnPointClick(UnityEngine.EventSystems.BaseEventData data) {
        if (nowAnimation) {
            return;
        }
        var pointerData = (UnityEngine.EventSystems.PointerEventData)data;
        var pointerId = pointerData.pointerId;
        // Only the mouse pointer completes a mission from this click.
        if (pointerId == (int)PointId.Mouse) {
            this.MissionComplete();
        }
    }

    /// <summary>
    /// ミッションの完了
    /// </summary>
    private void MissionComplete() {
        if (nowChangeBalloon || nowClose) {
            return;
        }
        // nowComplete stays set until the manager calls back, which blocks closing and selection
        // changes meanwhile.
        nowComplete = true;
        Wrap_MissionManager_Sub.Instance.CompliteMission(() => nowComplete = false);
    }
}
