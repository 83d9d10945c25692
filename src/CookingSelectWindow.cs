/*
 * Runs the sweets selection grid. Start collects every UI_SelectCook and Button under
 * sweetsContent, including inactive ones, and wires button i to SelectSweets(i). This relies on
 * both lists having the same order. The current cursor lives in Wrap_CookingManager.Index: the
 * horizontal axis moves it by ±1, the vertical axis moves it by ±7, and holding a direction
 * repeats through coroutines. OK, or a click, opens the detail view only for an entry whose
 * CanMake is true. Input gating matches the detail window: the animation must be finished, no help
 * panel is up, and the window must be foremost.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CookingSelectWindow : MonoBehaviour
{
  [SerializeField]
  private Animator animator;
  public GameObject moya0;
  public GameObject moya1;
  public GameObject moya2;

  [SerializeField]
  private Transform sweetsContent;
  [SerializeField]
  private GameObject viewTop;

  private List<UI_SelectCook> selectCookList = new List<UI_SelectCook>();

  //Tutorial 前面じゃない時に捉えてしまうため
  [SerializeField]
  private GameObject exceptionViewTop;

  /// <summary>
  /// Slot 0 is the horizontal axis and slot 1 is the vertical axis, for both the repeat coroutines
  /// and the latches.
  /// </summary>
  private Coroutine[] pressCorutine = new Coroutine[2];
  private bool[] isAxisInUse = new bool[2];

  private string seName = "CGM3_Cute_Chirpy_Button_03_3";

  #region operation view
  [SerializeField]
  private OperationView move;
  [SerializeField]
  private OperationView select;
  [SerializeField]
  private OperationView cancel;
  [SerializeField]
  private OperationView help;
  #endregion

  public void PlaySe(float pitch)
  {
    SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(seName, 0.0f, pitch);
  }

  private void Start()
  {
    selectCookList = new List<UI_SelectCook>(sweetsContent.GetComponentsInChildren<UI_SelectCook>(true));
    Button[] buttons = sweetsContent.GetComponentsInChildren<Button>(true);
    for (int i = 0; i < buttons.Length; ++i) //クリックイベントを登録
    {
      // Copies the loop variable so that each listener captures its own index rather than the
      // value i has after the loop ends.
      int index = i;
      buttons[i].onClick.AddListener(() => { SelectSweets(index); });
    }

    this.gameObject.ObserveEveryValueChanged(x => SingletonMonoBehaviour<OperationManager>.Instance.Operation).Subscribe(x =>
    {
      SetText(x);
    }).AddTo(this.gameObject);
  }

  public void SelectSweets(int index)
  {
    if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorialPanelPlayAnimation()) { return; }

    // Entries that cannot be made are ignored silently. Making one calls ShowDetail with the same
    // index that was used into selectCookList.
    if (selectCookList[index].CanMake) { SingletonMonoBehaviour<Wrap_CookingManager>.Instance.ShowDetail(index); }
  }

  public int ShowSweetsCount()
  {
    // Counts the entries whose IsShow is set, out of every collected entry including inactive
    // ones.
    return selectCookList.FindAll(x => x.IsShow == true).Count;
  }

  private void Update()
  {
    if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f) { return; }
    if (SingletonMonoBehaviour<HelpManager>.Instance.IsHelp) { return; }
    if (SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure && SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial == false) { return; }

    KeyMouseAction();
    ControllerAction();
  }

  private void KeyMouseAction()
  {
    if (viewTop.activeSelf == false || SingletonMonoBehaviour<UIManager>.Instance.GetForemostObj() != viewTop) { return; }
    // 右クリックで戻る
    if (Input.GetMouseButtonDown(1))
    {
      // Right-click closes the window through SelectWindowShowHide(false, true), the same call the
      // controller cancel button uses.
      SingletonMonoBehaviour<Wrap_CookingManager>.Instance.SelectWindowShowHide(false, true);
    }
    if (Input.GetKeyDown(KeyCode.H))
    {
      ShowHelp();
    }
  }

  // キーボード操作
  private void ControllerAction()
  {
    GameObject foreMostObj = SingletonMonoBehaviour<UIManager>.Instance.GetForemostObj();
    if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
    {
      if (viewTop.activeSelf == false || (foreMostObj != viewTop && foreMostObj != exceptionViewTop)) { return; }
    }
    else
    {
      if (viewTop.activeSelf == false || foreMostObj != viewTop) { return; }
    }

    if (InputManager.OkButton())
    {
      SelectSweets(SingletonMonoBehaviour<Wrap_CookingManager>.Instance.Index);
    }

    // In the tutorial, only OK works, so the cursor cannot move away from the index the tutorial
    // expects.
    if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial) { return; }

    ControllerSelectCook();

    if (InputManager.CancelButton())
    {
      SingletonMonoBehaviour<Wrap_CookingManager>.Instance.SelectWindowShowHide(false, true);
    }

    if (InputManager.StartButton())
    {
      ShowHelp();
    }
  }

  public void ShowHelp()
  {
    if (SingletonMonoBehaviour<HelpManager>.Instance.IsHelp == false)
    {
      SingletonMonoBehaviour<HelpManager>.Instance.MakeHelpPanel(ViewDefine.COOKING_SELECT + "_" + HelpDefine.CommonCode, false);
    }
  }

  private void SetText(Operation operation)
  {
    move.SetData(OperationIcon.Stick_L, "COOKING_SELECT");

    if (operation == Operation.Mouse)
    {
      move.gameObject.SetActive(false);
      select.SetData(OperationIcon.Mouse_L, "COOKING_SELECT");
      cancel.SetData(OperationIcon.Mouse_R, "COOKING_CANCEL");
      help.SetData(OperationIcon.KeyBord_H, "HELP");
    }
    else
    {
      move.gameObject.SetActive(true);
      select.SetData(OperationIcon.Button_A, "COOKING_OK");
      cancel.SetData(OperationIcon.Button_B, "COOKING_CANCEL");
      help.SetData(OperationIcon.Button_Start, "HELP");
    }
  }

  private void ControllerSelectCook()
  {
    // When the horizontal axis is held, the vertical axis is ignored that frame, so a diagonal
    // moves only sideways.
    bool isHorizontalCheck = false;
    float xRaw = InputManager.HorizontalRaw();
    if (xRaw != 0)
    {
      isHorizontalCheck = true;

      if (pressCorutine[0] == null)
      {
        pressCorutine[0] = StartCoroutine(LongPushCoroutine(0));
      }

      if (isAxisInUse[0] == false)
      {
        // For any nonzero input of magnitude up to 1, CeilToInt(Abs(x)) is 1, so the step is ±1.
        // For example, xRaw of -0.3 gives ceil(0.3) × -1 = -1.
        SingletonMonoBehaviour<Wrap_CookingManager>.Instance.ChangeIndex(Mathf.CeilToInt(Mathf.Abs(xRaw)) * (xRaw < 0 ? -1 : 1));

        // The coroutine was just started above, so the latch is set and further moves wait for the
        // coroutine to clear it.
        if (pressCorutine[0] != null)
        {
          isAxisInUse[0] = true;
        }
      }
    }

    // Releasing the axis stops the repeat coroutine, so the next push gets a fresh 0.3 s delay.
    if (xRaw == 0)
    {
      isAxisInUse[0] = false;

      if (pressCorutine[0] != null)
      {
        StopCoroutine(pressCorutine[0]);
        pressCorutine[0] = null;
      }
    }

    float yRaw = InputManager.VerticalRaw();
    if (isHorizontalCheck == false && yRaw != 0)
    {
      if (pressCorutine[1] == null)
      {
        pressCorutine[1] = StartCoroutine(LongPushCoroutine(1));
      }

      if (isAxisInUse[1] == false)
      {
        // Down (yRaw < 0) adds 7 and up subtracts 7, a jump of one grid row. For example, index 3
        // pressed down becomes 10.
        SingletonMonoBehaviour<Wrap_CookingManager>.Instance.ChangeIndex(Mathf.CeilToInt(Mathf.Abs(yRaw)) * (yRaw < 0 ? 7 : -7));

        if (pressCorutine[1] != null)
        {
          isAxisInUse[1] = true;
        }
      }
    }

    if (yRaw == 0)
    {
      isAxisInUse[1] = false;

      if (pressCorutine[1] != null)
      {
        StopCoroutine(pressCorutine[1]);
        pressCorutine[1] = null;
      }
    }
  }

  /// <summary>
  /// Clears the latch after 0.3 s and then every 0.14 s. A held direction therefore moves at 0 s,
  /// 0.3 s, 0.44 s, 0.58 s and so on, which is about seven moves in the first second.
  /// </summary>
  private IEnumerator LongPushCoroutine(int number)
  {
    yield return new WaitForSeconds(0.3f);
    while (true)
    {
      isAxisInUse[number] = false;
      yield return new WaitForSeconds(0.14f);
    }
  }
}
