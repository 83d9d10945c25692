/*
 * Shows one message at a time in an animated panel, queues the rest and records every message in
 * the game log. ShowMessage writes the dated text to the saved log at once. The panel's
 * AnimationChecker then calls MiddleAction, which adds the line to LogManager, and FinishedAction,
 * which hides the panel and frees it for Update to show the next queued message. The R3 button and
 * Tap toggle the log window.
 */
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class StockLog {
  public string Message;
  public string Date;
  public bool IsRequest;
}

public class RobotMessageManager : SingletonMonoBehaviour<RobotMessageManager> {

  [SerializeField]
  private GameObject messageContent;
  [SerializeField]
  private Image Image;
  private bool nowAnimation;
  [SerializeField]
  private bool IsUse = true;

  private List<StockLog> stockLogList = new List<StockLog>();
  void Start() {
    messageContent.gameObject.SetActive(false);

    if(IsUse == false) {
      Image.gameObject.SetActive(false);
    }
  }

  public void ShowMessage(string key, string parts, bool isRequest = false) {
    if (IsUse == false) {
      return;
    }
    string message = string.Format(AddMasterData.GetText(key), parts);
    SaveLog(GetDateString() + " " + message, isRequest);

    // While the panel is busy, the message is queued with its date taken now, and Update shows
    // queued entries first in, first out.
    if (nowAnimation) {
      StockLog stockLog = new StockLog();
      stockLog.Message = message;
      stockLog.Date = GetDateString() + " ";
      stockLog.IsRequest = isRequest;
      stockLogList.Add(stockLog);
    } else {
      nowAnimation = true;
      var controller = messageContent.GetComponent<AnimationChecker>();
      messageContent.gameObject.SetActive(true);
      messageContent.GetComponentInChildren<SwitchingText>().text = message;
      controller.MiddleAction = () =>
      {
        // Here the date is worked out when the animation reaches its middle, not when ShowMessage
        // was called.
        SingletonMonoBehaviour<LogManager>.Instance.AddLogLine(GetDateString() + " " + message, isRequest);
      };
      controller.FinishedAction = () =>
      {
        messageContent.gameObject.SetActive(false);
        nowAnimation = false;
      };
    }
  }

  void Update() {
    if (IsUse == false) {
      return;
    }

    if (stockLogList.Count > 0 && !nowAnimation) {
      var controller = messageContent.GetComponent<AnimationChecker>();
      messageContent.gameObject.SetActive(true);
      messageContent.GetComponentInChildren<SwitchingText>().text = stockLogList[0].Message;
      nowAnimation = true;
      controller.MiddleAction = () =>
      {
        SingletonMonoBehaviour<LogManager>.Instance.AddLogLine(stockLogList[0].Date + stockLogList[0].Message, stockLogList[0].IsRequest);

      };
      controller.FinishedAction = () =>
      {
        messageContent.gameObject.SetActive(false);
        nowAnimation = false;
        // The entry is removed only when its animation finishes, so MiddleAction can still read it
        // at index 0.
        stockLogList.RemoveAt(0);
      };
    }

    ControllerAction();
  }

  private void ControllerAction() {
    if (InputManager.R3Button()) {
      RobotMessageEffect();
    }
  }

  public void Tap() {
    RobotMessageEffect();
  }

  private void RobotMessageEffect() {
    // Toggling is refused during an adventure or while the current room is Moving.
    if (SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure || SingletonMonoBehaviour<TestGameController>.Instance.Data.NowRoom == RoomType.Moving) {
      return;
    }

    // UIが表示されてないときのみボタン操作を受け付ける
    if (SingletonMonoBehaviour<UIManager>.Instance.GetForemostObj() == null) {
      SingletonMonoBehaviour<LogManager>.Instance.ShowHide();
    }
  }

  private void SaveLog(string text, bool isRequest) {
    if (IsUse == false) {
      return;
    }
    TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
    if (isRequest) {
      // Only the saved log text gets the RequestMark appended; the panel shows the plain message.
      text = text + data.RequestMark;
    }
    SingletonMonoBehaviour<TestGameController>.Instance.Data.LogList.Add(text);
  }

  private string GetDateString() {
    TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
    // NOTE: 一日目！ってしたいのでday+1で！
    int day = data.GameTime.Day + 1;
    // Hour and minute are split into single digits for the DAY_DATE format, so 9:05 gives 0, 9, 0
    // and 5.
    int hourOne = data.GameTime.Hour / 10;
    int hourTwo = data.GameTime.Hour % 10;
    int minuteOne = data.GameTime.Minute / 10;
    int minuteTwo = data.GameTime.Minute % 10;
    return string.Format(AddMasterData.GetText("DAY_DATE"), day, hourOne, hourTwo, minuteOne, minuteTwo);
  }
}
