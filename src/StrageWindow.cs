/*
 * Drives the storage window's input and operation hints. Once the fade-in animation has finished,
 * and only while this window is the foremost UI and no help is open, each frame reads keyboard,
 * mouse and controller input and forwards it to the storage manager singleton. The left stick
 * moves the selection, with a coroutine per axis that turns a held stick into repeated steps. The
 * hint labels switch between mouse and controller icons whenever the input mode changes.
 */
using UnityEngine;
using UniRx;
using System.Collections;

public class StrageWindow : MonoBehaviour {

    [SerializeField]
    private Animator      animator = null;
    [SerializeField] private GameObject    viewTop = null;
    
    [SerializeField] private OperationView select   = null;
    [SerializeField] private OperationView stock    = null;
    [SerializeField] private OperationView help     = null;
    [SerializeField] private OperationView move     = null;
    [SerializeField] private OperationView allIn    = null;
    [SerializeField] private OperationView allOut   = null;
    [SerializeField] private OperationView close    = null;

    /// <summary>
    /// Slot 0 holds the horizontal long-press coroutine and slot 1 the vertical one. A slot is null
    /// while its axis is released.
    /// </summary>
    private Coroutine[] pressCorutine = new Coroutine[2];

    /// <summary>
    /// Per-axis flag, indexed like pressCorutine. It is set after a step is taken and blocks
    /// further steps until the stick is released or the long-press coroutine clears it.
    /// </summary>
    private bool[] isAxisInUse = new bool[3];

    public void PlaySe(float pitch)
    {
        AudioManager.Instance.PlaySE("CGM3_Cute_Chirpy_Button_02_3", 0, pitch);
    }

    public void AllInButton_OnClick() {
        Wrap_StrageManager.Instance.SetAllStrage();
    }

    public void AllOutButton_OnClick() {
        Wrap_StrageManager.Instance.MoveAllStrage();
    }

    private void Start() {
        //オペレーションごとの表示テキスト登録
        this.gameObject.ObserveEveryValueChanged(_ => OperationManager.Instance.Operation).
            Subscribe(x => SetText(x)).
            AddTo(this.gameObject);
    }

    public GameObject ViewTop {
        get {
            return this.viewTop;
        }
    }

    bool isForeMost {
        get {
            // True only when the window root is active and the UI manager reports it as the
            // top-most object.
            return this.viewTop.activeSelf && this.viewTop == UIManager.Instance.GetForemostObj();
        }
    }

    private void Update() {
        //フェードインアニメーションが終わるまで待つ
        if (this.animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1) {
            return;
        }
        //アクティブでないならチェックしない
        if (!this.isForeMost || HelpManager.Instance.IsHelp) {
            return;
        }
        //キーボードマウスでの操作
        KeyMouseAction();
        //コントローラーでの操作
        ControllerAction();
    }

    private void KeyMouseAction() {
        // Right click closes the window.
        if (Input.GetMouseButtonDown(1)) {
            Wrap_StrageManager.Instance.ShowHide(false);
        }
        //XキーかZキーで貯蔵庫アイテムの入れ替え
        if (Input.GetKeyDown(KeyCode.Z)) {
            Wrap_StrageManager.Instance.MoveAllStrage();
        }
        if (Input.GetKeyDown(KeyCode.X)) {
            Wrap_StrageManager.Instance.SetAllStrage();
        }
        //ヘルプ表示
        if (Input.GetKeyDown(KeyCode.H)) {
            ShowHelp();
        }
    }

    private void ControllerAction() {
        //左スティックで倉庫選択
        ControllerSelectStrage();
        //Bボタンで閉じる
        if (InputManager.CancelButton()) {
            Wrap_StrageManager.Instance.ShowHide(false);
        }
        //Aボタンで倉庫にセットor取り出し
        if (InputManager.OkButton()) {
            Wrap_StrageManager.Instance.ReplaceStrage();
        }
        //L1ボタンで貯蔵庫アイテムの入れ替え
        if (InputManager.L1Button()) {
            Wrap_StrageManager.Instance.SetAllStrage();
        }
        if (InputManager.R1Button()) {
            Wrap_StrageManager.Instance.MoveAllStrage();
        }
        //ヘルプ表示
        if (InputManager.StartButton()) {
            ShowHelp();
        }
    }
    private void ShowHelp() {
        if (!HelpManager.Instance.IsHelp) {
            // Opens help panel "0c" unless a help panel is already showing.
            HelpManager.Instance.MakeHelpPanel(0 + "c", false);
        }
    }
    /// <summary>
    /// オペレーションごとの表示テキスト設定
    /// </summary>
    private void SetText(Operation operation) {
        // The stick labels are set in both modes, but only the controller branch shows them.
        select.SetData(OperationIcon.Stick_L, "SELECT");
        stock.SetData(OperationIcon.Stick_R, "SELECT_STOCK");

        if (operation == Operation.Mouse) {
            select.gameObject.SetActive(false);
            stock.gameObject.SetActive(false);

            help.SetData(OperationIcon.KeyBord_H, "HELP");
            move.SetData(OperationIcon.DragDrop, "STORAGE_MOVE");
            allIn.SetData(OperationIcon.KeyBord_Z, "STORAGE_ALLOUT");
            allOut.SetData(OperationIcon.KeyBord_X, "STORAGE_ALLIN");
            close.SetData(OperationIcon.Mouse_R, "STORAGE_CLOSE");
        }
        else {
            select.gameObject.SetActive(true);
            stock.gameObject.SetActive(true);

            help.SetData(OperationIcon.Button_Start, "HELP");
            move.SetData(OperationIcon.Button_A, "STORAGE_MOVE");
            allIn.SetData(OperationIcon.Button_R, "STORAGE_ALLOUT");
            allOut.SetData(OperationIcon.Button_L, "STORAGE_ALLIN");
            close.SetData(OperationIcon.Button_B, "STORAGE_CLOSE");
        }
    }

    /// <summary>
    /// 左スティックで倉庫選択
    /// </summary>
    private void ControllerSelectStrage() {
        //左右を押したなら
        bool isPushHorizontal = false;

        // The step uses only the direction of the raw axis. For example, -0.4 gives CeilToInt(0.4)
        // = 1, which becomes a step of -1.
        float horizontal = InputManager.HorizontalRaw();
        if (horizontal != 0) {
            isPushHorizontal = true;
            //長押し判定用コルーチンを開始
            if (pressCorutine[0] == null) {
                // The long-press timer starts on the first frame the axis is held, so the flag set
                // below is in place before the next frame.
                pressCorutine[0] = StartCoroutine(LongPushCoroutine(0));
            }
            if (!isAxisInUse[0]) {
                Wrap_StrageManager.Instance.ChangeIndex(Mathf.CeilToInt(Mathf.Abs(horizontal)) * (horizontal < 0 ? -1 : 1));
                if (pressCorutine[0] != null) {
                    isAxisInUse[0] = true;
                }
            }
        }
        // Releasing the axis re-arms a single step and cancels the long-press timer.
        if (horizontal == 0) {
            isAxisInUse[0] = false;
            if (pressCorutine[0] != null) {
                StopCoroutine(pressCorutine[0]);
                pressCorutine[0] = null;
            }
        }

        //上下を押したなら
        float vertical = InputManager.VerticalRaw();
        // Horizontal input takes priority; vertical is read only on frames without horizontal
        // input.
        if (!isPushHorizontal && vertical != 0) {
            //長押し判定用コルーチンを開始
            if (pressCorutine[1] == null) {
                pressCorutine[1] = StartCoroutine(LongPushCoroutine(1));
            }
            if (!isAxisInUse[1]) {
                // Vertical moves the index in steps of 5, and stick up (positive) subtracts. For
                // example, vertical 1 gives -5 and -1 gives +5.
                Wrap_StrageManager.Instance.ChangeIndex(Mathf.CeilToInt(Mathf.Abs(vertical)) * (vertical < 0 ? 5 : -5));
                if (pressCorutine[1] != null) {
                    isAxisInUse[1] = true;
                }
            }
        }
        if (vertical == 0) {
            isAxisInUse[1] = false;
            if (pressCorutine[1] != null) {
                StopCoroutine(pressCorutine[1]);
                pressCorutine[1] = null;
            }
        }
    }

    /// <summary>
    /// 長押し判定コルーチン
    /// </summary>
    private IEnumerator LongPushCoroutine(int number) {
        // After 0.3 seconds of holding, the axis flag is cleared every frame, so a held stick
        // repeats its step once per frame.
        yield return new WaitForSeconds(0.3f);
        while (true) {
            isAxisInUse[number] = false;
            yield return null;
        }
    }
}
