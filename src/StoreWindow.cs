/*
 * Each frame with no animation playing and help closed, it reads mouse, keyboard and gamepad input
 * and forwards each action to Wrap_GoodsManager. Mouse and keyboard handling needs viewTop to be
 * the foremost UI object and no adventure running, while gamepad handling during the tutorial also
 * accepts exceptionViewTop as foremost. The stick moves the selection through ChangeIndex, once
 * per press and then once per frame after a 0.3 second hold, and SetText swaps the operation hints
 * whenever the input mode changes.
 */
using System.Collections;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Shop shelf screen: moves goods with gamepad selection and repeat, or with mouse and keyboard
/// shortcuts. In the tutorial only the OK action, used to replace goods, is available.
/// </summary>
public class StoreWindow : MonoBehaviour {
    [SerializeField] private Animator animator;

    [SerializeField] private GameObject viewTop;
    /// <summary>
    /// Set by the first tutorial OK press; nothing in this class clears it, so later OK presses in
    /// the tutorial do nothing.
    /// </summary>
    private bool isTutorialEnd;
    [SerializeField] private GameObject exceptionViewTop;

    /// <summary>
    /// Repeat timers: slot 0 for the horizontal stick, slot 1 for vertical; each is non-null while
    /// that axis is held.
    /// </summary>
    Coroutine[] pressCorutine = new Coroutine[2];
    /// <summary>
    /// Per-axis step locks using the same slots as pressCorutine; set after a step, cleared on
    /// release or by the repeat timer.
    /// </summary>
    bool[] isAxisInUse = new bool[3];

    [SerializeField] private OperationView select;
    [SerializeField] private OperationView stock;
    [SerializeField] private OperationView move;
    [SerializeField] private OperationView allOut;
    [SerializeField] private OperationView allIn;
    [SerializeField] private OperationView money;
    [SerializeField] private OperationView dust;
    [SerializeField] private OperationView cancel;
    [SerializeField] private OperationView help;
    
    public void PlaySe(float pitch) {
        AudioManager.Instance.PlaySE("CGM3_Cute_Chirpy_Button_02_3", 0, pitch);
    }

    /// <summary>
    /// Button counterparts of the X key (all in) and the Z key (all out).
    /// </summary>
    public void ButtonAllIn_OnClick() {
        Wrap_GoodsManager.Instance.SetAllGoods();
    }
    public void ButtonAllOut_OnClick() {
        Wrap_GoodsManager.Instance.MoveAllGoods();
    }

    private void Start() {
        gameObject.ObserveEveryValueChanged(_ => OperationManager.Instance.Operation)
            .Subscribe(x => {
                SetText(x);
            }).AddTo(gameObject);
    }

    public bool NowAnimation { get { return animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1; } }
    
    private void Update() {
        // A playing animation or open help blocks both input paths.
        if (NowAnimation) return;
        if (HelpManager.Instance.IsHelp) return;
        
        KeyMouseAction();
        ControllerAction();
    }

    private void KeyMouseAction() {
        if (!viewTop.activeSelf || UIManager.Instance.GetForemostObj() != viewTop) return;
        
        // Keys and right click do nothing while an adventure runs.
        if (AdventureManager.Instance.IsAdventure) return;
        if (Input.GetMouseButtonDown(1)) {
            Wrap_GoodsManager.Instance.ShowHide(false, null);
        }
        
        if (Input.GetKeyDown(KeyCode.Z)) {
            Wrap_GoodsManager.Instance.MoveAllGoods();
        }
        if (Input.GetKeyDown(KeyCode.X)) {
            Wrap_GoodsManager.Instance.SetAllGoods();
        }
        if (Input.GetKeyDown(KeyCode.C)) {
            Wrap_GoodsManager.Instance.Collect();
        }
        if (Input.GetKeyDown(KeyCode.V)) {
            Wrap_GoodsManager.Instance.Dust();
        }
        
        if (Input.GetKeyDown(KeyCode.H)) {
            ShowHelp();
        }
    }

    private void ControllerAction() {
        var foreMostObj = UIManager.Instance.GetForemostObj();
        // In the tutorial exceptionViewTop may be foremost too, so OK still works over it.
        if (AdventureManager.Instance.IsTutorial) {
            if (!viewTop.activeSelf || (foreMostObj != viewTop && foreMostObj != exceptionViewTop)) return;
        } else {
            if (!viewTop.activeSelf || foreMostObj != viewTop) return;
        }
        
        // OK always tries ChangeSweets; outside the tutorial the same press also calls GetCoin
        // below, so one press does both.
        if (InputManager.OkButton()) {
            ChangeSweets();
        }

        // All other gamepad actions, stick selection included, are disabled in the tutorial.
        if (!AdventureManager.Instance.IsTutorial) {
            ControllerSelectGoods();
            
            if (InputManager.CancelButton()) {
                Wrap_GoodsManager.Instance.ShowHide(false, null);
            }
            
            if (InputManager.OkButton()) {
                Wrap_GoodsManager.Instance.GetCoin();
            }
            if (InputManager.L1Button()) {
                Wrap_GoodsManager.Instance.SetAllGoods();
            }
            if (InputManager.R1Button()) {
                Wrap_GoodsManager.Instance.MoveAllGoods();
            }
            if (InputManager.Action1Button()) {
                Wrap_GoodsManager.Instance.Dust();
            }
            if (InputManager.Action2Button()) {
                Wrap_GoodsManager.Instance.Collect();
            }
            if (InputManager.StartButton()) {
                ShowHelp();
            }
        }
    }

    private void ChangeSweets() {
        // In the tutorial only one replace is allowed, and none while the tutorial panel animates.
        if (AdventureManager.Instance.IsTutorial) {
            if (isTutorialEnd) return;
            if (AdventureManager.Instance.IsTutorialPanelPlayAnimation()) return;
            isTutorialEnd = true;
            Wrap_GoodsManager.Instance.ReplaceGoods();
        }
        else {
            Wrap_GoodsManager.Instance.ReplaceGoods();
        }
    }

    public void ShowHelp() {
        if (HelpManager.Instance.IsHelp) return;
        // 3 + "a" builds the help key "3a"; unlike the shop window, the second argument is false.
        HelpManager.Instance.MakeHelpPanel(3 + "a", false);
    }
    
    private void SetText(Operation operation) {
        //選択画面
        select.SetData(OperationIcon.Stick_L, "SELECT");
        //ストック画面
        stock.SetData(OperationIcon.Stick_R, "SELECT_STOCK");
        // Mouse mode hides both stick hints and shows drag-and-drop and key icons; other modes
        // show gamepad buttons.
        if (operation == Operation.Mouse) {
            select.gameObject.SetActive(false);
            stock.gameObject.SetActive(false);
            move.SetData(OperationIcon.DragDrop, "STORE_MOVE");
            allOut.SetData(OperationIcon.KeyBord_Z, "STORE_ALLOUT");
            allIn.SetData(OperationIcon.KeyBord_X, "STORE_ALLIN");
            money.SetData(OperationIcon.KeyBord_C, "STORE_MONEY");
            dust.SetData(OperationIcon.KeyBord_V, "STORE_DUST");
            cancel.SetData(OperationIcon.Mouse_R, "STORE_CANCEL");
            help.SetData(OperationIcon.KeyBord_H,"HELP");
        } else {
            select.gameObject.SetActive(true);
            stock.gameObject.SetActive(true);
            move.SetData(OperationIcon.Button_A, "STORE_MOVE");
            allOut.SetData(OperationIcon.Button_R, "STORE_ALLOUT");
            allIn.SetData(OperationIcon.Button_L, "STORE_ALLIN");
            money.SetData(OperationIcon.Button_Y, "STORE_MONEY");
            dust.SetData(OperationIcon.Button_X, "STORE_DUST");
            cancel.SetData(OperationIcon.Button_B, "STORE_CANCEL");
            help.SetData(OperationIcon.Button_Start,"HELP");
        }
    }
    /// <summary>
    /// Steps the goods selection by 1 horizontally or by 8 vertically, never both in one frame,
    /// because vertical is read only when horizontal is idle.
    /// </summary>
    private void ControllerSelectGoods() {
        var value_h = InputManager.HorizontalRaw();
        bool input_h = false;
        if (value_h != 0) {
            input_h = true;
            if (null == pressCorutine[0]) {
                pressCorutine[0] = StartCoroutine(LongPushCoroutine(0));
            } 
            
            if (!isAxisInUse[0]) {
                // CeilToInt(Abs(v)) turns any nonzero tilt into 1, so v = -0.3 gives
                // ChangeIndex(-1) and v = 0.7 gives ChangeIndex(1).
                Wrap_GoodsManager.Instance.ChangeIndex(Mathf.CeilToInt(Mathf.Abs(value_h)) * (value_h < 0 ? -1 : 1));
                if (null != pressCorutine[0]) isAxisInUse[0] = true;
            }
        }

        // Release clears the lock and stops the timer so the next press waits the full delay.
        if (value_h == 0) {
            isAxisInUse[0] = false;
            if (null != pressCorutine[0]) {
                StopCoroutine(pressCorutine[0]);
                pressCorutine[0] = null;
            }
        }
        
        var value_v = InputManager.VerticalRaw();
        if (!input_h && value_v != 0) {
            if (null == pressCorutine[1]) {
                pressCorutine[1] = StartCoroutine(LongPushCoroutine(1));
            } 
            
            if (!isAxisInUse[1]) {
                // Down (negative) adds 8 and up subtracts 8; value_v = -1 gives ChangeIndex(8).
                Wrap_GoodsManager.Instance.ChangeIndex(Mathf.CeilToInt(Mathf.Abs(value_v)) * (value_v < 0 ? 8 : -8));
                if (null != pressCorutine[1]) isAxisInUse[1] = true;
            }
        }

        if (value_v == 0) {
            isAxisInUse[1] = false;
            if (null != pressCorutine[1]) {
                StopCoroutine(pressCorutine[1]);
                pressCorutine[1] = null;
            }
        }
    }
    
    /// <summary>
    /// After 0.3 s it clears the lock every frame, so a held stick then steps once per frame rather
    /// than at the shop window's 0.14 s pace.
    /// </summary>
    private IEnumerator LongPushCoroutine(int number) {
        yield return new WaitForSeconds(0.3f);
        while (true) {
            isAxisInUse[number] = false;
            yield return null;
        }
    }
}
