/*
 * Drives the quit confirmation dialog. Showing its view starts a pause and hiding it ends the
 * pause. The OK and cancel hints switch between controller graphics and text by input method.
 * Confirm sets the animator's State integer to 10 and cancel sets it to 100; after a cancel, State
 * returns to 0 once the AnimationChecker reports the animation finished. Input is read only while
 * the view is foremost.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class GameExitUI : MonoBehaviour
{
    private Animator animator;
    private AnimationChecker checker;
    [SerializeField]
    private GameObject viewTop;
    [SerializeField]
    private GameObject okContent;
    [SerializeField]
    private SwitchingText okText;
    [SerializeField]
    private GameObject cancelContent;
    [SerializeField]
    private SwitchingText cancelText;

    private string SeName = "CGM3_Cute_Chirpy_Button_03_3";

    //------------------------------------------------------------- プロパティ
    private bool isForeMost { get { return viewTop.activeSelf && (viewTop == UIManager.Instance.GetForemostObj()); } }

    //------------------------------------------------------------- Unity
    private void Start()
    {
        animator = this.GetComponent<Animator>();
        animator.SetInteger("State", 0);
        checker = this.GetComponent<AnimationChecker>();
        
        // ポーズの開始を検知
        this.gameObject.ObserveEveryValueChanged(_ => viewTop.activeSelf)
            .Subscribe(x =>
            {
                if (null == PauseManager.Instance) return;
                // ポーズの開始/終了
                if (x)
                {
                    PauseManager.Instance.StartPause(null, 0.5f);
                }
                else
                {
                    PauseManager.Instance.EndPause();
                }
            })
            .AddTo(this.gameObject);

        // 端末を検知
        this.gameObject.ObserveEveryValueChanged(_ => OperationManager.Instance.Operation)
            .Subscribe(x =>
            {
                ChangeButtonImage(x);
            })
            .AddTo(this.gameObject);
    }

    /// <summary>
    /// Controller mode shows the button graphic objects and hides the text labels; any other mode
    /// does the reverse.
    /// </summary>
    private void ChangeButtonImage(Operation operation)
    {
        bool isController = operation == Operation.Controller;
        okContent.SetActive(isController);
        okText.gameObject.SetActive(!isController);
        cancelContent.SetActive(isController);
        cancelText.gameObject.SetActive(!isController);
    }

    private void Update()
    {
        if (!isForeMost) return;
        ControllerAction();
    }

    /// <summary>
    /// コントローラー操作。
    /// </summary>
    private void ControllerAction()
    {
        if (InputManager.OkButton())
        {
            TapExit();
        }
        if (InputManager.CancelButton())
        {
            TapContinue();
        }
    }

    /// <summary>
    /// はい。ゲームを終了します。
    /// </summary>
    public void TapExit()
    {
        // Ignored until the current state on layer 0 has played through once (normalizedTime 1),
        // so a press mid-animation does nothing.
        if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1) return;
        animator.SetInteger("State", 10);
    }
    
    /// <summary>
    /// やっぱやめるの用。
    /// </summary>
    public void TapContinue()
    {
        if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1) return;
        animator.SetInteger("State", 100);
        // Assigning FinishedAction replaces any earlier callback on the checker.
        checker.FinishedAction = () =>
        {
            // もとに戻す
            animator.SetInteger("State", 0);
        };
    }

    /// <summary>
    /// 効果音の再生。
    /// </summary>
    /// <param name="pitch"></param>
    public void PlaySe(float pitch)
    {
        AudioManager.Instance.PlaySE(SeName, 0f, 1f);
    }

    /// <summary>
    /// ゲームを終了する。
    /// </summary>
    public void ExitGame()
    {
        // Application.Quit has no effect when running inside the Unity editor.
        Application.Quit();
    }
}
