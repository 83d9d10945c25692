/*
 * Manages the message log, which is a window slid in and out by an Animator bool plus a list of
 * entries built from a prefab under logParent. The window hides itself when the player starts
 * moving between rooms or when any UI object becomes foremost. IsShow turns true as soon as
 * showing starts but false only after the hide animation finishes.
 */
using UnityEngine;
using UniRx;

/// <summary>
/// ログを作成管理します。
/// </summary>
public class LogManager : SingletonMonoBehaviour<LogManager>
{
    [SerializeField]
    private LogWindow logWindow;
    [SerializeField]
    private GameObject logPrefab;
    [SerializeField]
    private Transform logParent;

    // Use this for initialization
    void Start()
    {
        // 部屋を監視し、移動中ならログウィンドウを隠す。
        this.gameObject.ObserveEveryValueChanged(_ => TestGameController.Instance.Data.NowRoom)
            .Subscribe(x =>
            {
                if (x == RoomType.Moving)
                    Hide();
            })
            .AddTo(this.gameObject);
        // 一番前オブジェクトを監視し、ウィンドウを閉じます。
        this.gameObject.ObserveEveryValueChanged(_ => UIManager.Instance.GetForemostObj())
            .Subscribe(x =>
            {
                // 自身以外だったら。
                if (null != x)
                    Hide();
            })
            .AddTo(this.gameObject);
    }

    /// <summary>
    /// ログが表示されているかを取得します。
    /// </summary>
    public bool IsShow { get; private set; }

    /// <summary>
    /// ウィンドウの表示非表示。
    /// </summary>
    public void ShowHide()
    {
        Animator animator = logWindow.GetComponent<Animator>();
        // The animator's ACTIVE bool, not IsShow, decides which way to toggle, because IsShow
        // stays true during the hide animation.
        if (animator.GetBool(Const.AnimatorBool.ACTIVE))
        {
            Hide();
        }
        else
        {
            IsShow = true;
            // 表示する
            animator.SetBool(Const.AnimatorBool.ACTIVE, true);
        }
    }

    /// <summary>
    /// ウィンドウを隠します。
    /// </summary>
    private void Hide()
    {
        Animator animator = logWindow.GetComponent<Animator>();
        AnimationChecker checker = logWindow.GetComponent<AnimationChecker>();
        // Does nothing when the window is already inactive, so calls from both observers while it
        // is hidden leave FinishedAction untouched.
        if (animator.GetBool(Const.AnimatorBool.ACTIVE))
        {
            animator.SetBool(Const.AnimatorBool.ACTIVE, false);
            checker.FinishedAction = () =>
            {
                IsShow = false;
            };
        }
    }
    
    /// <summary>
    /// 過去ログを読み込みます。
    /// </summary>
    public void LoadLog()
    {
        // 破棄
        foreach (Transform n in logParent)
        {
            // Destroy takes effect at the end of the frame, so old and new entries share logParent
            // until then.
            Destroy(n.gameObject);
        }
        TestGameData td = TestGameController.Instance.Data;
        // Each entry is moved to first sibling, so the list ends up newest first: LogList [a, b,
        // c] gives children c, b, a.
        for (int i = 0; i < td.LogList.Count; ++i)
        {
            var obj = Instantiate(logPrefab);
            var s = obj.GetComponent<SwitchingText>();
            // 辞書形式を使用しない。
            s.UseDictionary = false;
            string log = td.LogList[i];
            // Request lines carry RequestMark inside their text; the mark is removed and the line
            // is tinted blue.
            if (log.Contains(td.RequestMark))
            {
                log = log.Replace(td.RequestMark, string.Empty);
                s.color = new Color(0.25f, 0.28f, 0.8f);
            }
            s.text = log;
            s.transform.SetParent(logParent, false);
            s.transform.SetAsFirstSibling();
            s.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// ログを追加します。
    /// </summary>
    public void AddLogLine(string log, bool isRequest = false)
    {        
        var obj = Instantiate(logPrefab);
        SwitchingText s = obj.GetComponent<SwitchingText>();
        // 辞書形式を使用しない。
        s.UseDictionary = false;
        s.text = log;
        // Uses the same tint that LoadLog gives request lines, so loaded entries and live entries
        // look alike.
        if (isRequest)
        {
            // リクエストカラーにする。
            s.color = new Color(0.25f, 0.28f, 0.8f);
        }
        s.transform.SetParent(logParent, false);
        s.transform.SetAsFirstSibling();
        s.gameObject.SetActive(true);
    }
}
