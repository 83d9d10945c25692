/*
 * Runs the detail panel for one cooking choice: it takes mouse, keyboard and controller input,
 * changes how many to cook, and starts cooking. Start subscribes to three polled values (the
 * animator's "Active" bool, the cooking count and the input mode), and each subscription ends with
 * the GameObject. Cooking and the text colour both use the same test: the player has nuts and the
 * bag is not full. Update lets input through only when the open animation has finished, no help
 * panel is up, and no adventure is running outside the tutorial. Each input method then checks
 * that viewTop is the foremost UI object.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CookingDescWindow : MonoBehaviour
{
  public GameObject moya0;
  public GameObject moya1;

  [SerializeField]
  private Animator animator;
  [SerializeField]
  private SwitchingText cookText;
  [SerializeField]
  private Image notBuyImage;

  [SerializeField]
  public GameObject viewTop;
  /// <summary>
  /// Latch for the horizontal axis, so that one push changes the count by one step. It is cleared
  /// only when the axis returns to zero.
  /// </summary>
  private bool isAxisInUse = false;

  //Tutorial 前面じゃない時に捉えてしまうため
  [SerializeField]
  private GameObject exceptionViewTop;

  private string seName = "CGM3_Cute_Chirpy_Button_03_3";

  #region operation view
  [SerializeField]
  private OperationView count;
  [SerializeField]
  private OperationView make;
  [SerializeField]
  private OperationView cancel;
  [SerializeField]
  private OperationView help;
  #endregion

  #region left right button
  [SerializeField]
  private Button button_Left;
  [SerializeField]
  private Button button_Right;
  #endregion

  private void Start()
  {
    // ObserveEveryValueChanged polls the lambda every frame and fires when the result changes.
    // This re-evaluates the cook/not-cook state whenever the window opens or closes.
    this.gameObject.ObserveEveryValueChanged(x => animator.GetBool("Active")).Subscribe(x =>
    {
      ChangeTextState();
    }).AddTo(this.gameObject);

    // A new count can change whether there are enough nuts, so the text state is refreshed here as
    // well.
    this.gameObject.ObserveEveryValueChanged(x => SingletonMonoBehaviour<Wrap_CookingManager>.Instance.CookingCount).Subscribe(x =>
    {
      ChangeTextState();

    }).AddTo(this.gameObject);

    this.gameObject.ObserveEveryValueChanged(x => SingletonMonoBehaviour<OperationManager>.Instance.Operation).Subscribe(x =>
    {
      SetText(x);
    }).AddTo(this.gameObject);
  }

  private void ChangeTextState()
  {
    bool isBuy = SingletonMonoBehaviour<Wrap_CookingManager>.Instance.CheckHaveNut() && !SingletonMonoBehaviour<Wrap_CookingManager>.Instance.CheckBagMax();
    // Dark grey (50/255 ≈ 0.196 per channel) means cooking is possible. Dark red means it is not,
    // and the blocking image is shown in that case too.
    cookText.color = isBuy ? new Color(50f / 255f, 50f / 255f, 50f / 255f) : new Color(0.7f, 0f, 0f);
    notBuyImage.gameObject.SetActive(!isBuy);
  }
  public void PlaySe(float pitch)
  {
    SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(seName, 0.0f, pitch);

  }

  private void Update()
  {
    // A normalizedTime below 1 means the current state on layer 0 has not played through once yet,
    // so input is ignored while the window is still animating.
    if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f) { return; }

    if (SingletonMonoBehaviour<HelpManager>.Instance.IsHelp) { return; }
    if (SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure && SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial == false) { return; }

    KeyMouseAction();
    ControllerAction();
  }

  private void KeyMouseAction()
  {
    // Right-click and H do nothing unless this window is active and on top, so a window stacked
    // above this one does not also react.
    if (viewTop.activeSelf == false || SingletonMonoBehaviour<UIManager>.Instance.GetForemostObj() != viewTop) { return; }
    // 右クリックで戻る
    if (Input.GetMouseButtonDown(1))
    {
      SingletonMonoBehaviour<Wrap_CookingManager>.Instance.HideDetail();
    }
    if (Input.GetKeyDown(KeyCode.H))
    {
      ShowHelp();
    }

  }

  private void ControllerAction()
  {
    GameObject foreMostObj = SingletonMonoBehaviour<UIManager>.Instance.GetForemostObj();
    if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
    {
      // During the tutorial, a tutorial overlay can be the foremost object, so exceptionViewTop is
      // accepted as well.
      if (viewTop.activeSelf == false || (foreMostObj != viewTop && foreMostObj != exceptionViewTop)) { return; }
    }
    else
    {
      if (viewTop.activeSelf == false || foreMostObj != viewTop) { return; }
    }

    if (InputManager.OkButton())
    {
      StartCooking();
    }

    // The tutorial allows only the OK action. Cancel, count changes and help are skipped.
    if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial) { return; }

    if (InputManager.CancelButton())
    {
      SingletonMonoBehaviour<Wrap_CookingManager>.Instance.HideDetail();
    }

    // Rounds the axis to -1, 0 or 1. For example, 0.6 becomes 1, 0.4 becomes 0 and -0.7 becomes
    // -1.
    int raw = Mathf.RoundToInt(InputManager.HorizontalRaw());

    // One step per push: holding the stick does not repeat, because the latch stays set until raw
    // is 0.
    if (raw != 0 && isAxisInUse == false)
    {
      switch (raw)
      {
        case 1:
          Button_Right_OnClick();
          break;
        case -1:
          Button_Left_OnClick();
          break;
      }
      isAxisInUse = true;
    }

    if (raw == 0)
    {
      isAxisInUse = false;
    }

    if (InputManager.StartButton())
    {
      ShowHelp();
    }
  }

  private void StartCooking()
  {
    // Ignored while a tutorial panel animation is playing. The nut and bag check matches
    // ChangeTextState, so a red text state never cooks.
    if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorialPanelPlayAnimation()) { return; }

    if (SingletonMonoBehaviour<Wrap_CookingManager>.Instance.CheckHaveNut() && !SingletonMonoBehaviour<Wrap_CookingManager>.Instance.CheckBagMax())
    {
      SingletonMonoBehaviour<Wrap_CookingManager>.Instance.ActCooking();
    }
  }

  public void ShowHelp()
  {
    if (SingletonMonoBehaviour<HelpManager>.Instance.IsHelp == false)
    {
      // The help key is the view name joined to the common help code with an underscore.
      SingletonMonoBehaviour<HelpManager>.Instance.MakeHelpPanel(ViewDefine.COOKING_DESC + "_" + HelpDefine.CommonCode, true);
    }
  }

  private void SetText(Operation operation)
  {
    // The count hint is always filled, but it is only shown in controller mode.
    count.SetData(OperationIcon.Stick_L, "COOKING_COUNT");

    if (operation == Operation.Mouse)
    {
      count.gameObject.SetActive(false);
      help.SetData(OperationIcon.KeyBord_H, "HELP");
      make.SetData(OperationIcon.Mouse_L, "COOKING_MAKE");
      cancel.SetData(OperationIcon.Mouse_R, "COOKING_CANCEL");
    }
    else
    {
      count.gameObject.SetActive(true);
      help.SetData(OperationIcon.Button_Start, "HELP");
      make.SetData(OperationIcon.Button_A, "COOKING_MAKE");
      cancel.SetData(OperationIcon.Button_B, "COOKING_CANCEL");
    }
  }

  // マウスクリックイベント
  public void OnPointClick(BaseEventData data)
  {
    PointerEventData ped = (PointerEventData)data;
    // Pointer id 0 and PointId.Mouse both start cooking. Any other pointer id is ignored.
    switch (ped.pointerId)
    {
      // 左クリック
      case 0:    //PC Mouse left & iOS touch
      case (int)PointId.Mouse:
        StartCooking();
        break;
    }
  }

  //Left Button
  public void ChangeLeftButtonActive(bool isActive)
  {
    button_Left.gameObject.SetActive(isActive);
  }

  public void ChangeRightButtonActive(bool isActive)
  {
    button_Right.gameObject.SetActive(isActive);
  }

  public void Button_Right_OnClick()
  {
    // The right button passes true and the left passes false. The horizontal axis in
    // ControllerAction calls these same two methods.
    SingletonMonoBehaviour<Wrap_CookingManager>.Instance.ChangeCookingCount(true);
  }

  public void Button_Left_OnClick()
  {
    SingletonMonoBehaviour<Wrap_CookingManager>.Instance.ChangeCookingCount(false);
  }
}
