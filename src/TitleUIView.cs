/*
 * Title start button. A tap, or any of the start, action, OK or cancel controller buttons, plays a
 * sound and blinks the start text for 0.8 s. Afterwards it starts a new game when there are no
 * saves, or opens the save/load manager. Controller input is ignored while UIManager reports a
 * foremost object.
 */
using System;
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using UnityEngine.UI;

public class TitleUIView : MonoBehaviour
{
    [SerializeField]
    private Text textStart;

    /// <summary>
    /// Blocks re-entry until the blink finishes; it is cleared in the completion handler.
    /// </summary>
    bool IsTap;
    [SerializeField]
    private SaveLoadWindow saveLoadWindow;

    public void TitleStartButton_OnClick()
    {
        if (IsTap)
        {
            return;
        }
        IsTap = true;

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(AudioManager.SE_STARTBUTTON, 0f, 1f);

        textStart.gameObject.SetActive(false);

        bool isActive = true;

        float timecount = 0;
        float effecttime = 0.8f;
        this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a, b) => a + b)
        .TakeWhile(t => t <= effecttime)
        .Subscribe(t2 =>
        {
            // Own timer, separate from the scanned total: visibility toggles roughly every 0.1 s.
            // The first toggle shows the text again, since it was just hidden.
            timecount += Time.deltaTime;
            if (timecount > 0.1f)
            {
                textStart.gameObject.SetActive(isActive);
                isActive = !isActive;
                timecount = 0;
            }
        },
            () =>
            {
                int saveCount = TestGameController.GetSaveDataCount();
                // With no saves, StartNewGame() runs with isOpening false, so it loads 3D_Main.
                if (saveCount == 0)
                {
                    // 初めからゲームの開始
                    TitleController.StartNewGame();
                }
                else
                {
                    // 初期ロード
                    if (TitleController.Instance != null)
                    {
                        SingletonMonoBehaviour<SaveLoadManager>.Instance.ShowHide();
                    }
                }

                // Both branches end with the text visible and taps accepted again.
                textStart.gameObject.SetActive(true);
                IsTap = false;
            }).AddTo(gameObject);
    }

    [SerializeField]
    void Update()
    {
        // A non-null foremost UI object suppresses controller input to the title.
        GameObject obj = SingletonMonoBehaviour<UIManager>.Instance.GetForemostObj();
        if (obj != null)
        {
            return;
        }

        ControllerAction();
    }

    private void ControllerAction()
    {
        if (InputManager.StartButton() || InputManager.Action1Button() || InputManager.Action2Button() || InputManager.OkButton() || InputManager.CancelButton())
        {
            TitleStartButton_OnClick();
        }
    }
}
