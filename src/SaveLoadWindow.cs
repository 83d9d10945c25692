/*
 * Drives a Unity window with three tabs chosen by SaveLoadManager.ModeIndex: 0 lists data slots
 * for saving, 1 lists them for loading, and 2 shows a config panel with screen buttons and BGM/SE
 * sliders. Start builds slot rows from stored data, then subscribes to polled values (the mode
 * index, NowSaveEffect, the input Operation, the slot child count and, on PC, full-screen) so
 * panels, prompts and hint icons follow them. Update takes controller and right-mouse input only
 * after the open animation has played and ViewTop is the foremost UI object. Show and Close run
 * the open and close animations, pause through PauseManager and toggle a captured blur or a mask
 * behind the window. Public slot methods add or rewrite rows under slotContent.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System;

public class SaveLoadWindow : MonoBehaviour
{
    [SerializeField]
    private Button button_Save;

    [SerializeField]
    private Button Button_NewGame;

    [SerializeField]
    private Button Button_AddSlot;

    /// <summary>
    /// Root of the visible window: Show activates it, Close's finish callback hides it, and its
    /// CanvasGroup blocks raycasts while the save effect runs.
    /// </summary>
    public GameObject ViewTop;

    [SerializeField]
    private StaticBluredScreen BluredScreen;

    [SerializeField]
    private Image Mask;
    /// <summary>
    /// Its "Active" bool drives opening and closing, and "Capture" triggers the start effect;
    /// Update waits on layer 0 of this animator before handling input.
    /// </summary>
    public Animator Animator;
    /// <summary>
    /// Copied into BluredScreen's alpha every frame in Update, so the blur's transparency follows
    /// this value rather than the image's own color.
    /// </summary>
    public float Alpha;
    /// <summary>
    /// Re-entry guard for Close.
    /// </summary>
    private bool IsTap = false;

    private Platform platform;
    /// <summary>
    /// True only while ViewTop is active and is the object UIManager reports as foremost; Update
    /// returns early otherwise, so input is ignored while other UI sits above this window.
    /// </summary>
    private bool isForeMost
    {
        get
        {
            return ViewTop.activeSelf && ViewTop == SingletonMonoBehaviour<UIManager>.Instance.GetForemostObj();
        }
    }

    [SerializeField]
    private SwitchingText newSaveText;

    [SerializeField]
    private Image textBar;

    //操作パス
    [SerializeField]
    private GameObject select;
    [SerializeField]
    private OperationView action;
    [SerializeField]
    private GameObject radio;

    void Start()
    {
        // Platform comes from TitleController when it exists, otherwise from TestGameController,
        // so one of the two must be present.
        platform = SingletonMonoBehaviour<TitleController>.Instance == null ? SingletonMonoBehaviour<TestGameController>.Instance.Platform : SingletonMonoBehaviour<TitleController>.Instance.Platform;

        // On the title screen the save tab is disabled and the wording starts in load mode;
        // elsewhere it starts in save mode.
        bool isTitle = SingletonMonoBehaviour<TitleController>.Instance != null;
        button_Save.interactable = !isTitle;
        ChangeMode(!isTitle);
        var text = button_Save.GetComponentInChildren<SwitchingText>();
        // The save tab label is drawn at alpha 70/255 on the title screen and fully opaque
        // elsewhere.
        text.color = new Color(50f / 255f, 50f / 255f, 50f / 255f, isTitle ? 70f / 255f : 255f / 255f);
        // The config list must exist before the ModeIndex subscription below, since entering mode
        // 2 selects configObjList[0]; slots are made first so the child-count observer's first
        // value already counts them.
        SetConfigObjList();
        MakeSlot();

        // ObserveEveryValueChanged polls every frame and also emits the current value on
        // subscribe, so the window enters the current mode right away; AddTo ends each
        // subscription with this object.
        this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<SaveLoadManager>.Instance.ModeIndex).
            Subscribe(x =>
            {
                ChangeWindowMode(x);
                ChangeCommandAction();
                ShowHide_SaveTextBar();
            }).
            AddTo(this.gameObject);
        // While the save effect plays, pointer input to the window is blocked.
        this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<SaveLoadManager>.Instance.NowSaveEffect).
            Subscribe(x => ChangeUIBlockState(x)).
            AddTo(this.gameObject);
        this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<OperationManager>.Instance.Operation).
            Subscribe(x =>
            {
                ChangeCommand(x);
                ShowHide_SaveTextBar();
            }).
            AddTo(this.gameObject);
        // Rows added or removed under slotContent re-evaluate the full-slot warning.
        this.gameObject.ObserveEveryValueChanged(_ => slotContent.childCount).
            Subscribe(x => ShowHide_SaveTextBar()).
            AddTo(this.gameObject);

        // Only PC tracks full-screen for the radio images; on Switch the radio group is hidden,
        // which also changes the arrow positions chosen in ControllerConfig.
        switch (platform)
        {
            case Platform.PC:
                CheckFullScreen(Screen.fullScreen);
                this.gameObject.ObserveEveryValueChanged(_ => Screen.fullScreen).
                Subscribe(x => CheckFullScreen(x)).
                AddTo(this.gameObject);
                break;
            case Platform.Switch:
                radio.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// セーブ枠もいっぱいの時に表示する
    /// </summary>
    private void ShowHide_SaveTextBar()
    {
        // Example: with MAX_SAVE_SLOT rows or more in save mode, the bar shows, the new-save text
        // turns red and the add-slot button is disabled; in other modes the bar hides but the
        // button's interactable state is left as it was.
        bool isShow = slotContent.childCount >= TestGameData.MAX_SAVE_SLOT && SingletonMonoBehaviour<SaveLoadManager>.Instance.ModeIndex == 0;
        newSaveText.color = isShow ? new Color(0.7f, 0f / 255f, 0f / 255f, 1f) : new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        textBar.gameObject.SetActive(isShow);

        if(SingletonMonoBehaviour<SaveLoadManager>.Instance.ModeIndex == 0)
        {
            Button_AddSlot.interactable = !isShow;
        }
    }

    /// <summary>
    /// プラットフォームに合わせて操作パスを変える
    /// </summary>
    private void ChangeCommand(Operation operation)
    {
        // With the mouse both hint objects are hidden; otherwise the bumper icons are picked by
        // platform and the action hint is refreshed.
        if(operation == Operation.Mouse)
        {
            select.SetActive(false);
            action.gameObject.SetActive(false);
        }
        else
        {
            var left = "";
            var right = "";
            switch (platform)
            {
                case Platform.PC:
                    left = "lb";
                    right = "rb";
                    break;
                case Platform.Switch:
                    left = "bumper2_left";
                    right = "bumper2_right";
                    break;
            }
            // The select hint is expected to have at least two Image children, for the left and
            // right bumper icons; they are found while it is still hidden from mouse operation.
            var sprites = select.GetComponentsInChildren<Image>(true);
            // Sprites come from TitleController on the title screen and from AddMasterData
            // elsewhere, the same split ChangeMode uses for its text.
            sprites[0].sprite = SingletonMonoBehaviour<TitleController>.Instance != null ? SingletonMonoBehaviour<TitleController>.Instance.GetOperationSprite(left) : AddMasterData.GetOperationSprite(left);
            sprites[1].sprite = SingletonMonoBehaviour<TitleController>.Instance != null ? SingletonMonoBehaviour<TitleController>.Instance.GetOperationSprite(right) : AddMasterData.GetOperationSprite(right);
            select.SetActive(true);
            ChangeCommandAction();
        }

    }

    private void ChangeCommandAction()
    {
        // The hint is hidden first, so it stays hidden in mouse mode and when neither button is
        // active; add-slot takes priority over new-game, as in ControllerActionButton.
        action.gameObject.SetActive(false);
        if (SingletonMonoBehaviour<OperationManager>.Instance.Operation == Operation.Mouse)
        {
            return;
        }

        if (Button_AddSlot.gameObject.activeSelf)
        {
            action.SetData(OperationIcon.Button_X, "SAVE_NEW");
            action.gameObject.SetActive(Button_AddSlot.gameObject.activeSelf);
        }
        else if (Button_NewGame.gameObject.activeSelf)
        {
            action.SetData(OperationIcon.Button_X, "NEW_GAME");
            action.gameObject.SetActive(Button_NewGame.gameObject.activeSelf);
        }
    }

    /// <summary>
    /// セーブ/ロード画面への操作をできるかどうか
    /// </summary>
    public void ChangeUIBlockState(bool isBlock)
    {
        // Only raycast blocking changes, so pointer input stops while controller handling checks
        // NowSaveEffect on its own.
        ViewTop.GetComponent<CanvasGroup>().blocksRaycasts = !isBlock;
    }

    /// <summary>
    /// ラジオボタン
    /// </summary>
    private void CheckFullScreen(bool isFullScreen)
    {
        // Uses the active images under the radio group in hierarchy order, since the default
        // overload skips inactive children; the images at positions 1 and 3 get opposite alpha, 1
        // and 0 in full-screen and the reverse when windowed.
        var obj = radio.GetComponentsInChildren<Image>();
        obj[1].color = isFullScreen ? new Color(255f / 255f, 255f / 255f, 255f / 255f, 1) : new Color(255f / 255f, 255f / 255f, 255f / 255f, 0);
        obj[3].color = isFullScreen ? new Color(255f / 255f, 255f / 255f, 255f / 255f, 0) : new Color(255f / 255f, 255f / 255f, 255f / 255f, 1);
    }

    private void Update()
    {
        //図の輝度
        if (BluredScreen != null)
        {
            var color = BluredScreen.color;
            color.a = Alpha;
            BluredScreen.color = color;
        }

        // The text arrow shows whenever a controller is in use, even while the open animation
        // plays.
        textArrow.gameObject.SetActive(SingletonMonoBehaviour<OperationManager>.Instance.Operation == Operation.Controller);

        //開閉アニメーション
        if (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
        {
            return;
        }

        //メニューがフォアモストじゃない
        if(!isForeMost)
        {
            return;
        }

        //操作
        ControllerAction();
        MouseAction();
    }

    private void MouseAction()
    {
        // A right-button release dismisses the open message, or else closes the window without the
        // close sound.
        if (Input.GetMouseButtonUp(1))
        {
            //メッセージが開いている
            if (image_Message.gameObject.activeSelf)
            {
                NoButton_OnClick();
            }
            //メッセージが開いていない
            else
            {
                Close(false);
            }
        }
    }

    //コントローラー(キーボード)
    private void ControllerAction()
    {
        // No controller input is taken while the save effect plays.
        if (SingletonMonoBehaviour<SaveLoadManager>.Instance.NowSaveEffect)
        {
            return;
        }

        // Each handler checks its own state, so several can act in one frame; Cancel with the
        // message open reaches only the No branch below, because ControllerClose returns while the
        // message is shown.
        ControllerClose();
        ControllerChangeMode();
        ControllerSelectSlot();
        ControllerConfig();
        ControllerOkButton();
        ControllerActionButton();
        //Noボタン
        if (InputManager.CancelButton() && image_Message.gameObject.activeSelf)
        {
            NoButton_OnClick();
        }
    }
    private void ControllerClose()
    {
        // Start or Cancel closes only after Show's middle animation callback has set IsShow, and
        // only while no message is open.
        if (!IsShow || image_Message.gameObject.activeSelf)
        {
            return;
        }
        if (InputManager.StartButton() || InputManager.CancelButton())
        {
            Close();
        }
    }
    private void ControllerChangeMode()
    {
        if (image_Message.gameObject.activeSelf)
        {
            return;
        }
        // R1 steps to the next mode index and L1 to the previous one; pressing both in one frame
        // makes two opposite calls.
        if (InputManager.R1Button())
        {
            SingletonMonoBehaviour<SaveLoadManager>.Instance.ChangeModeIndex(1);
        }
        if (InputManager.L1Button())
        {
            SingletonMonoBehaviour<SaveLoadManager>.Instance.ChangeModeIndex(-1);
        }
    }

    //スロットの移動
    int configIndex = 0;
    /// <summary>
    /// Per-axis repeat locks: [0] for slot movement and horizontal slider steps, [1] for vertical
    /// config movement; a locked axis ignores input until it is released or LongPushCoroutine
    /// unlocks it.
    /// </summary>
    bool[] isAxisInUse = new bool[2];
    /// <summary>
    /// One long-press coroutine shared by slot and config movement, so at most one runs at a time.
    /// </summary>
    Coroutine pressCorutine;
    private void ControllerSelectSlot()
    {
        if (SingletonMonoBehaviour<SaveLoadManager>.Instance.NowSaveEffect)
        {
            return;
        }

        if (image_Message.gameObject.activeSelf || image_Config.gameObject.activeSelf)
        {
            return;
        }

        float axisY = InputManager.VerticalRaw();
        if (axisY != 0)
        {
            // The first held frame starts the coroutine, so the step below also locks the axis and
            // only one step happens until 0.3 s pass.
            if (pressCorutine == null)
            {
                pressCorutine = StartCoroutine(LongPushCoroutine());
            }

            if (!isAxisInUse[0])
            {
                // Down gives a positive step and up a negative one: axisY -1 yields ceil(1)*1 = 1,
                // and axisY 0.4 yields ceil(0.4)*-1 = -1.
                int value = Mathf.CeilToInt(Mathf.Abs(axisY)) * (axisY < 0 ? 1 : -1);
                SingletonMonoBehaviour<SaveLoadManager>.Instance.ChangeSlotIndex(value);

                if (pressCorutine != null)
                {
                    isAxisInUse[0] = true;
                }
            }
        }


        // Releasing the stick unlocks the axis and stops the repeat, so the next press starts with
        // a fresh delay.
        if (axisY == 0)
        {
            isAxisInUse[0] = false;

            if (pressCorutine != null)
            {
                StopCoroutine(pressCorutine);
                pressCorutine = null;
            }
        }
    }

    //スライダーの移動
    private void ControllerConfig()
    {
        // Runs only while the config panel is shown.
        if (!image_Config.gameObject.activeSelf)
        {
            return;
        }

        GameObject current = EventSystem.current.currentSelectedGameObject;
        bool moved = false;

        //水平方向の長押し判定
        float axisX = InputManager.HorizontalRaw();
        if (axisX != 0)
        {
            moved = true;
            if (pressCorutine == null)
            {
                pressCorutine = StartCoroutine(LongPushCoroutine());
            }

            if (!isAxisInUse[0])
            {
                // current is null if nothing is selected. Each step changes the slider by a
                // tenth of the raw axis, which is 0.1.
                Slider slider = current != null ? current.GetComponent<Slider>() : null;
                if (slider != null)
                {
                    slider.value += (axisX / 10);
                }

                if (pressCorutine != null)
                {
                    isAxisInUse[0] = true;
                }
            }
        }


        if (axisX == 0)
        {
            isAxisInUse[0] = false;

            if (pressCorutine != null)
            {
                StopCoroutine(pressCorutine);
                pressCorutine = null;
            }
        }

        //垂直方向のキー操作
        float axisY = InputManager.VerticalRaw();

        //水平方向と同時に押されていたら垂直方向を押していないことにする
        if (!moved && axisY != 0)
        {

            moved = true;
            if (pressCorutine == null)
            {
                pressCorutine = StartCoroutine(LongPushCoroutine());
            }

            // LongPushCoroutine clears only isAxisInUse[0], so a held vertical input moves the
            // selection once until it is released.
            if (axisY != 0 && !isAxisInUse[1])
            {
                // The index moves opposite to axisY and is clamped to the list: on PC with four
                // items, index 0 and axisY 1 give clamp(-1, 0, 3) = 0, while axisY -1 gives 1.
                configIndex = (int)Mathf.Clamp(configIndex - axisY, 0, this.configObjList.Count - 1);
                EventSystem.current.SetSelectedGameObject(this.configObjList[configIndex]);

                if (pressCorutine != null)
                {
                    isAxisInUse[1] = true;
                }
            }
        }

        if (axisY == 0)
        {
            isAxisInUse[1] = false;

            // A held horizontal input keeps its long-press coroutine.
            if (pressCorutine != null && !moved)
            {
                StopCoroutine(pressCorutine);
                pressCorutine = null;
            }
        }

        //矢印の位置
        Vector3 pos = textArrow.transform.localPosition;
        // The arrow's y is fixed per selected item, and the slider rows sit higher when the radio
        // group is hidden; if none of these items is selected, the previous y is kept.
        if (current == buttonFullScreen.gameObject)
        {
            pos.y = 236.3f;
        }
        else if (current == buttonScreen.gameObject)
        {
            pos.y = 196.5f;
        }
        else if (current == bgmSlider.gameObject)
        {
            pos.y = radio.activeSelf ? 157.4f : 247f;
        }
        else if (current == seSlider.gameObject)
        {
            pos.y = radio.activeSelf ? 112.2f : 199.6f;
        }
        textArrow.transform.localPosition = pos;
    }

    //長押し判定
    IEnumerator LongPushCoroutine()
    {
        // After 0.3 s the coroutine clears isAxisInUse[0] every frame, so a held horizontal or
        // slot input then steps once per frame until released.
        yield return new WaitForSeconds(0.3f);

        while (true)
        {
            isAxisInUse[0] = false;
            yield return null;
        }
    }

    //Ok
    private void ControllerOkButton()
    {
        if (image_Config.gameObject.activeSelf)
        {
            return;
        }

        //新規セーブのみ
        if (EventSystem.current.currentSelectedGameObject == Button_AddSlot.gameObject)
        {
            return;
        }

        //スロットを選択しているかどうか
        if (InputManager.OkButton() && SingletonMonoBehaviour<SaveLoadManager>.Instance.NodeIndex != GetSlotCount())
        {
            if (!image_Message.gameObject.activeSelf)
            {
                SingletonMonoBehaviour<SaveLoadManager>.Instance.ShowHideMessage(true);
            }
            else
            {
                YesButton_OnClick();
            }
        }
    }

    //△ボタン
    private void ControllerActionButton()
    {
        // The action button fakes a pointer click on whichever of add-slot or new-game is active,
        // add-slot first, so it runs the same handlers as a mouse click.
        if (InputManager.Action1Button())
        {
            GameObject obj = null;
            if (Button_AddSlot.gameObject.activeSelf)
            {
                obj = Button_AddSlot.gameObject;
            }
            else if (Button_NewGame.gameObject.activeSelf)
            {
                obj = Button_NewGame.gameObject;
            }
            if (obj != null)
                ExecuteEvents.Execute(obj, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }
    }

    /// <summary>
    /// Set true by Show's middle animation callback and false by Close's finish callback, not at
    /// the start of either call.
    /// </summary>
    public bool IsShow { get; private set; }

    /// <summary>
    /// 開く
    /// </summary>
    public void Show()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("CGM3_Save_Load_02_2", 0, 1);

        //メニューから開いた場合表示を潰す
        if (SingletonMonoBehaviour<MenuFrontUI>.Instance != null)
        {
            SingletonMonoBehaviour<MenuFrontUI>.Instance.ShowHideBag(false);
            SingletonMonoBehaviour<MenuFrontUI>.Instance.ShowHideSubMission(false);
        }
        //画面をぼかしてから開く
        if (BluredScreen != null)
        {
            // With a blur, ViewTop activates at once, but the capture and open animation run once,
            // on the first frame in which LogManager is not showing.
            ViewTop.SetActive(true);
            this.UpdateAsObservable().
                Where(_ => !SingletonMonoBehaviour<LogManager>.Instance.IsShow).
                First().
                Subscribe(_ =>
                {
                    BluredScreen.gameObject.SetActive(true);
                    BluredScreen.Capture();
                    BluredScreen.raycastTarget = true;
                    Animator.SetBool("Active", true);
                }).
                AddTo(this.gameObject);
        }
        else if (Mask != null)
        {
            ViewTop.SetActive(true);
            Animator.SetBool("Active", true);
            Mask.gameObject.SetActive(true);
        }
        else
        {
            ViewTop.SetActive(true);
            Animator.SetBool("Active", true);
        }

        // This replaces any earlier middle callback on this object's AnimationChecker.
        GetComponent<AnimationChecker>().MiddleAction = () =>
        {
            IsShow = true;
        };

        if (SingletonMonoBehaviour<PauseManager>.Instance != null)
        {
            // The window is added to PauseManager's ignore list before the pause starts.
            SingletonMonoBehaviour<PauseManager>.Instance.IgnoreGameObjects.Add(this.gameObject);
            SingletonMonoBehaviour<PauseManager>.Instance.StartPause(null, 0f);
        }
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public void Close(bool isSe = true)
    {
        // IsTap is set and cleared within this call, so it only stops a Close entered again during
        // its own run.
        if (IsTap)
        {
            return;
        }
        IsTap = true;

        //フェード
        Animator.SetBool("Active", false);
        // ViewTop is hidden and IsShow cleared only when the close animation finishes, while the
        // blur or mask is removed right away below.
        GetComponent<AnimationChecker>().FinishedAction = () =>
        {
            ViewTop.SetActive(false);
            IsShow = false;
        };

        if (isSe)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(AudioManager.SE_CLOSEBUTTON, 0, 1);
        }
        IsTap = false;

        //ポーズ解除
        if (SingletonMonoBehaviour<PauseManager>.Instance != null)
        {
            SingletonMonoBehaviour<PauseManager>.Instance.EndPause();
        }

        //図解除
        if (BluredScreen != null)
        {
            BluredScreen.raycastTarget = false;
            BluredScreen.gameObject.SetActive(false);
        }
        else if (Mask != null)
        {
            Mask.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// セーブ/ロード枠切り替えのアニメーション
    /// </summary>
    public void ChangeSlotMode(bool isSave, Action onEnded)
    {
        // Every existing row switches mode before the timer starts.
        var slots = slotContent.GetComponentsInChildren<UI_SaveLoadSlot>();
        foreach(var slot in slots)
        {
            slot.ChangeMode(isSave);
        }

        float effecttime = 0.1f;
        // Sums frame deltas and completes on the first frame the total exceeds 0.1 s; completion
        // calls onEnded. Example: at 60 fps the sums run about 0.017, 0.033 and so on, and the
        // seventh frame, about 0.117, ends it.
        this.UpdateAsObservable().
            Select(_ => Time.deltaTime).
            Scan((a, b) => a + b).
            TakeWhile(t => t <= effecttime).
            Subscribe(t2 => { }, () =>
            {
                onEnded();
            }).
            AddTo(this.gameObject);
    }

    /// <summary>
    /// 最初のスロット制作
    /// </summary>
    public void MakeSlot()
    {
        // Rows are made for data indices 20 down to 0, skipping empty ones, so the highest index
        // sits at the top of slotContent.
        for (int i = 20; i >= 0; i--)
        {
            var saveData = TestGameController.LoadData<TestGameData>(i);
            if (saveData == null)
            {
                continue;
            }
            var obj = Instantiate(slotPrefab, slotContent);
            obj.SetData(saveData, i);
            obj.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 新規スロット制作
    /// </summary>
    public void MakeNewSlot(int index)
    {
        var slot = Instantiate(slotPrefab, slotContent);
        // The position follows MakeSlot's descending order: with GetSaveDataCount 5 and index 4
        // the new row goes to sibling 0, the top.
        slot.transform.SetSiblingIndex(TestGameController.GetSaveDataCount() - index - 1);
        var saveData = TestGameController.LoadData<TestGameData>(index);
        if (saveData == null)
        {
            return;
        }
        slot.SetData(saveData, index);
        slot.gameObject.SetActive(true);
        // Rows renumber themselves after the insertion.
        SetNodeIndex();
    }

    /// <summary>
    /// 上書きセーブ
    /// </summary>
    /// <param name="slotIndex"> データの保存枠 </param>
    /// <param name="nodeIndex"> スロットコンテンツの上から何番目のオブジェクトのデータを書き換えるか </param>
    public void OverwriteSlot(int slotIndex, int nodeIndex)
    {
        // nodeIndex counts rows from the top of slotContent, while slotIndex picks the stored data
        // written into that row.
        Transform slot = slotContent.GetChild(nodeIndex);
        if (slot == null)
        {
            return;
        }
        var saveData = TestGameController.LoadData<TestGameData>(slotIndex);
        if (saveData == null)
        {
            return;
        }
        slot.GetComponent<UI_SaveLoadSlot>().SetData(saveData, slotIndex);
        SetNodeIndex();
    }

    /// <summary>
    /// スロットのインデックス更新
    /// </summary>
    public void SetNodeIndex()
    {
        var slots = slotContent.GetComponentsInChildren<UI_SaveLoadSlot>();
        foreach (var slot in slots)
        {
            slot.SetNodeIndex();
        }
    }

    /// <summary>
    /// 現在出現しているスロットの数を返す
    /// </summary>
    public int GetSlotCount()
    {
        // Counts UI_SaveLoadSlot components, which skips inactive rows, unlike the childCount used
        // for the full-slot warning.
        var slots = slotContent.GetComponentsInChildren<UI_SaveLoadSlot>();
        return slots.Length;
    }

    //メッセージ表示
    public void ShowHideMessage(bool isShow)
    {
        image_Message.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// セーブ/ロードを切り替える
    /// </summary>
    public void ChangeMode(bool isSave)
    {
        // Text comes from TitleController on the title screen and AddMasterData elsewhere; the
        // stored flag also decides what YesButton_OnClick does.
        if (SingletonMonoBehaviour<TitleController>.Instance != null)
        {
            messageText.text = isSave ? SingletonMonoBehaviour<TitleController>.Instance.GetText("CONFIRM_OVERWRITE") : SingletonMonoBehaviour<TitleController>.Instance.GetText("CONFIRM_LOAD");
            saveLoadTitleText.text = isSave ? SingletonMonoBehaviour<TitleController>.Instance.GetText("SAVE") : SingletonMonoBehaviour<TitleController>.Instance.GetText("LOAD");
        }
        else
        {
            messageText.text = isSave ? AddMasterData.GetText("CONFIRM_OVERWRITE") : AddMasterData.GetText("CONFIRM_LOAD");
            saveLoadTitleText.text = isSave ? AddMasterData.GetText("SAVE") : AddMasterData.GetText("LOAD");
        }

        this.isSave = isSave;
    }

    [SerializeField]
    private UI_SaveLoadSlot slotPrefab;

    [SerializeField]
    private Transform slotContent;

    [SerializeField]
    private Image image_Message;

    [SerializeField]
    private Text messageText;

    [SerializeField]
    private Text saveLoadTitleText;
    [SerializeField]
    private Text asteriskText;

    /// <summary>
    /// YesButton_OnClick saves when true and loads when false.
    /// </summary>
    private bool isSave;

    [SerializeField]
    private Button buttonFullScreen;

    [SerializeField]
    private Button buttonScreen;

    [SerializeField]
    private Slider bgmSlider;

    [SerializeField]
    private Slider seSlider;

    /// <summary>
    /// Config items in vertical navigation order, built per platform by SetConfigObjList.
    /// </summary>
    private List<GameObject> configObjList;

    [SerializeField]
    private Text textArrow;

    public void TapMenu()
    {
        MenuView.SetActive(!MenuView.activeSelf);
    }

    public GameObject MenuView;

    /// <summary>
    /// Setting ModeIndex reaches ChangeWindowMode through the observer set up in Start.
    /// </summary>
    public void Button_SaveMenu_OnClick()
    {
        SingletonMonoBehaviour<SaveLoadManager>.Instance.ModeIndex = 0;
    }

    public void Button_LoadMenu_OnClick()
    {
        SingletonMonoBehaviour<SaveLoadManager>.Instance.ModeIndex = 1;
    }

    public void Button_ConfigMenu_OnClick()
    {
        SingletonMonoBehaviour<SaveLoadManager>.Instance.ModeIndex = 2;
    }

    private void SetConfigObjList()
    {
        // PC navigates four items, Switch only the two sliders, matching its hidden radio group.
        switch (platform)
        {
            case Platform.PC:
                configObjList = new List<GameObject>()
                {
                    buttonFullScreen.gameObject,
                    buttonScreen.gameObject,
                    bgmSlider.gameObject,
                    seSlider.gameObject,
                };
                break;
            case Platform.Switch:
                configObjList = new List<GameObject>()
                {
                    bgmSlider.gameObject,
                    seSlider.gameObject,
                };
                break;
        }
    }

    [SerializeField]
    private Image image_Right_SaveLoad;

    [SerializeField]
    private Image image_Config;

    /// <summary>
    /// asteriskText moves to a fixed y for each tab.
    /// </summary>
    private void ChangeWindowMode(int modeIndex)
    {
        Vector3 pos = asteriskText.transform.localPosition;
        SingleTask task = new SingleTask();
        switch (modeIndex)
        {
            //セーブ
            case 0:
                pos.y = 309.95f;
                ChangeConfigActive(false);
                ChangeNewGameButtonActive(false);
                ChangeAddSlotButtonActive(true);
                // NodeIndex is -1 while the rows switch mode and becomes 0 once the 0.1 s
                // transition in ChangeSlotMode ends.
                SingletonMonoBehaviour<SaveLoadManager>.Instance.NodeIndex = -1;

                task.Add(onEnded =>
                {
                    ChangeSlotMode(true, () => { onEnded(); });
                });
                task.Play(() => 
                {
                    SingletonMonoBehaviour<SaveLoadManager>.Instance.NodeIndex = 0;
                });

                ChangeMode(true);
                break;
            //ロード
            case 1:
                pos.y = 267.08f;
                ChangeConfigActive(false);
                // The new-game button appears in load mode only on the title screen.
                ChangeNewGameButtonActive(SingletonMonoBehaviour<TitleController>.Instance != null);
                ChangeAddSlotButtonActive(false);
                SingletonMonoBehaviour<SaveLoadManager>.Instance.NodeIndex = -1;

                task.Add(onEnded =>
                {
                    ChangeSlotMode(false, () => { onEnded(); });
                });
                task.Play(() =>
                {
                    SingletonMonoBehaviour<SaveLoadManager>.Instance.NodeIndex = 0;
                });

                ChangeMode(false);
                break;
            //コンフィグ
            case 2:
                pos.y = 199.7f;
                ChangeConfigActive(true);
                ChangeNewGameButtonActive(false);
                ChangeAddSlotButtonActive(false);

                // Entering config always selects the first item and reloads both volumes from
                // AudioManager.
                configIndex = 0;
                EventSystem.current.SetSelectedGameObject(this.configObjList[configIndex]);

                bgmSlider.value = SingletonMonoBehaviour<AudioManager>.Instance.GetBGMVolume();
                seSlider.value = SingletonMonoBehaviour<AudioManager>.Instance.GetSEVolume();
                // Runtime listeners are cleared before adding, so entering config again keeps one
                // handler per slider.
                bgmSlider.onValueChanged.RemoveAllListeners();
                bgmSlider.onValueChanged.AddListener(BGMSlider_OnValueChanged);
                seSlider.onValueChanged.RemoveAllListeners();
                seSlider.onValueChanged.AddListener(SESlider_OnValueChanged);
                break;
        }
        asteriskText.transform.localPosition = pos;
    }

    public void BGMSlider_OnValueChanged(float value)
    {
        SingletonMonoBehaviour<AudioManager>.Instance.ChangeBGMVolume(value);
    }

    public void SESlider_OnValueChanged(float value)
    {
        SingletonMonoBehaviour<AudioManager>.Instance.ChangeSEVolume(value);
    }

    public void SetStartVolume()
    {
        // Each stored volume is read into its slider and written back to AudioManager, so slider
        // and audio agree.
        bgmSlider.value = SingletonMonoBehaviour<AudioManager>.Instance.GetBGMVolume();
        SingletonMonoBehaviour<AudioManager>.Instance.ChangeBGMVolume(bgmSlider.value);

        seSlider.value = SingletonMonoBehaviour<AudioManager>.Instance.GetSEVolume();
        SingletonMonoBehaviour<AudioManager>.Instance.ChangeSEVolume(seSlider.value);
    }

    /// <summary>
    /// 最初に戻る
    /// </summary>
    public void ChangeNewGameButtonActive(bool isShow)
    {
        Button_NewGame.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// 新規SAVE
    /// </summary>
    public void ChangeAddSlotButtonActive(bool isShow)
    {
        Button_AddSlot.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// 最初に戻るボタン
    /// </summary>
    public void Button_NewGame_OnClick()
    {
        TitleController.StartNewGame(true);
    }

    /// <summary>
    /// 新規SAVEボタン
    /// </summary>
    public void Button_AddSlot_OnClick()
    {
        SingletonMonoBehaviour<SaveLoadManager>.Instance.NewSave();
    }

    public void Button_FullScreen_OnClick()
    {
        Screen.fullScreen = true;
    }

    public void Button_Screen_OnClick()
    {
        Screen.fullScreen = false;
    }

    public void YesButton_OnClick()
    {
        if (isSave)
        {
            SingletonMonoBehaviour<SaveLoadManager>.Instance.Save(true, null);
        }
        else
        {
            SingletonMonoBehaviour<SaveLoadManager>.Instance.Load();
        }
    }

    public void NoButton_OnClick()
    {
        ShowHideMessage(false);
    }

    public void ChangeConfigActive(bool isConfig)
    {
        image_Right_SaveLoad.gameObject.SetActive(!isConfig);
        image_Config.gameObject.SetActive(isConfig);
    }

    /// <summary>
    /// Set by CaptureEffect and run by CaptureEffectEnd; separate from AnimationChecker's own
    /// FinishedAction.
    /// </summary>
    private System.Action FinishedAction;

    /// <summary>
    /// 開始時の白画面
    /// </summary>
    public void CaptureEffect(System.Action onEnded, System.Action finishedAction)
    {
        // The two callbacks are independent: onEnded runs when this object's AnimationChecker
        // reports the animation finished, and finishedAction runs only when CaptureEffectEnd is
        // called.
        FinishedAction = finishedAction;
        Animator.SetTrigger("Capture");
        GetComponent<AnimationChecker>().FinishedAction = () =>
        {
            onEnded();
        };
    }

    /// <summary>
    /// 白画面のアニメーションイベントで呼ばれる画面遷移
    /// </summary>
    public void CaptureEffectEnd()
    {
        // Does nothing if CaptureEffect was never called; the action is kept, so a later call runs
        // it again.
        if (FinishedAction != null)
        {
            FinishedAction();
        }
    }
}
