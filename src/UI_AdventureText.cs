/*
 * Shows one line of adventure dialogue in a speech balloon. SetText picks the left or right
 * balloon from the speaker position and gives it the normal or thinking sprite and an x position.
 * A SingleTask chain then scales the balloon in, writes the text and fades it in. Afterwards the
 * balloon shrinks either after a set time or on a click or OK press, and only then is onEnded
 * called. Timing comes from UpdateAsObservable streams that add up Time.deltaTime, and text
 * opacity is set through a CanvasGroup on the text object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using System;

/// <summary>
/// ADVENTURE-テキスト表示クラス
/// </summary>
public class UI_AdventureText : MonoBehaviour {

    [SerializeField]
    private List<Image> balloonList = new List<Image>();

    [SerializeField]
    private Sprite normal;

    [SerializeField]
    private Sprite thinking;

    private void Start()
    {
        // Both balloons start hidden. ShowBalloon activates the one a command needs, and
        // HideBalloon deactivates it again.
        foreach (var balloon in balloonList)
        {
            balloon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 話者のバルーンにテキストを表示します
    /// </summary>
    /// <param name="command">ADVENTUREのスクリプトデータ</param>
    /// <param name="onEnded"></param>
    public void SetText(CommandText command, System.Action onEnded)
    {
        // Positions map onto two balloons: balloonList[0] serves left-side speakers and
        // balloonList[1] serves right-side ones. The list must therefore hold at least two entries
        // in that order.
        Image targetBalloon = GetTargetBalloon(command);
        targetBalloon.sprite = command.IsThinking ? thinking : normal;

        // Only x is changed; y and z keep their scene values.
        SetPosition(command, targetBalloon);

        // Each step is given an ended callback, which ShowBalloon and ShowText call once their
        // animation has completed.
        SingleTask task = new SingleTask();
        // Step1:バルーン表示
        task.Add(ended =>
        {
            ShowBalloon(targetBalloon, ended);
        });

        // Step2:テキスト表示
        task.Add(ended =>
        {
            ShowText(command, targetBalloon, ended);
        });

        // The closing step is handed to Play. onEnded is passed on to HideBalloon, so the caller
        // hears back only after the balloon has shrunk and its text has been cleared.
        task.Play(() =>
        {
            if (command.IsAuto)
            {
                // Step3.1:時間経過後にバルーン非表示
                float effecttime = command.AutoWaitSeconds;
                // The per-frame handler is empty. With AutoWaitSeconds 1.5, for example, the
                // balloon starts shrinking on the first frame where the summed deltaTime exceeds
                // 1.5 s.
                this.UpdateAsObservable().Select(_ => Time.deltaTime).Scan((a, b) => a + b).TakeWhile(t => t <= effecttime).Subscribe(t2 =>
                {

                }, () =>
                {
                    HideBalloon(targetBalloon, onEnded);
                }).AddTo(this.gameObject);
            }
            else
            {

                // Step3.2:タッチ待ち
                this.UpdateAsObservable().Where(_ => SingletonMonoBehaviour<AdventureManager>.Instance.IsForemost && (Input.GetMouseButtonDown(0) || InputManager.OkButton())).First().Subscribe(_ =>
                {
                    // Runs at most once per line, because First() ends the wait at the first click
                    // or OK press made while the adventure is foremost.
                    HideBalloon(targetBalloon, onEnded);
                }).AddTo(this.gameObject);

            }
        });
    }
    /// <summary>対象話者のバルーンを取得</summary>
    private Image GetTargetBalloon(CommandText command)
    {
        switch (command.Position)
        {
            case AdventurePosition.Left0:
            case AdventurePosition.Left1:
            case AdventurePosition.Left2:
            case AdventurePosition.Left3:
            case AdventurePosition.Left4:
            case AdventurePosition.EatChair:
            case AdventurePosition.ShopLeft:
                return balloonList[0];
            case AdventurePosition.Right0:
            case AdventurePosition.Right1:
            case AdventurePosition.Right2:
            case AdventurePosition.Right3:
            case AdventurePosition.Right4:
            case AdventurePosition.ShopRight:
                return balloonList[1];
            default:
                break;
        }
        return null;
    }
    /// <summary>
    ///バルーンの位置を設定
    /// </summary>
    private void SetPosition(CommandText command, Image targetBalloon)
    {
        // Positions not listed leave x at 0. Each RightN value is the negated LeftN value, so a
        // pair of speakers sits mirrored around x = 0. The shop and eat-chair positions have
        // values of their own.
        float posX = 0;
        switch (command.Position)
        {
            case AdventurePosition.Left0:
                posX = 111.3f;
                break;
            case AdventurePosition.Left1:
                posX = -17.18f;
                break;
            case AdventurePosition.Left2:
                posX = -136.62f;
                break;
            case AdventurePosition.Left3:
                posX = -244.3f;
                break;
            case AdventurePosition.Left4:
                posX = -344.3f;
                break;
			case AdventurePosition.ShopLeft:
                posX = -59.0f;
                break;
            case AdventurePosition.EatChair:
                posX = -167.98f;
                break;

            case AdventurePosition.Right0:
                posX = -111.3f;
                break;
            case AdventurePosition.Right1:
                posX = 17.18f;
                break;
            case AdventurePosition.Right2:
                posX = 136.62f;
                break;
            case AdventurePosition.Right3:
                posX = 244.3f;
                break;
            case AdventurePosition.Right4:
                posX = 344.3f;
                break;
			case AdventurePosition.ShopRight:
                posX = 95f;
                break;
            default:
                break;
        }
        Vector3 pos = targetBalloon.transform.localPosition;
        pos.x = posX;
        targetBalloon.transform.localPosition = pos;
    }
    /// <summary>
    /// バルーンを表示
    /// </summary>
    private void ShowBalloon(Image targetBalloon, System.Action onEnded)
    {
        targetBalloon.gameObject.SetActive(true);
        // Scale starts at zero (default Vector3), so the balloon grows from nothing.
        targetBalloon.transform.localScale = default(Vector3);

        float effecttime = 0.15f;
        this.UpdateAsObservable().Select(_ => Time.deltaTime).Scan((a, b) => a + b).TakeWhile(t => t <= effecttime).Subscribe(t2 =>
        {
            // Scale follows elapsed / 0.15, e.g. 0.075 s gives 0.5. Completion sets exactly 1 and
            // then signals the task step.
            float scale = t2 / effecttime;
            targetBalloon.transform.localScale = new Vector3(scale, scale, scale);

        }, () =>
        {
            targetBalloon.transform.localScale = new Vector3(1f, 1f, 1f);
            onEnded();
        }).AddTo(this.gameObject);
    }
    /// <summary>
    /// バルーンを非表示
    /// </summary>
    private void HideBalloon(Image targetBalloon, System.Action onEnded)
    {
        float effecttime = 0.15f;
        this.UpdateAsObservable().Select(_ => Time.deltaTime).Scan((a, b) => a + b).TakeWhile(t => t <= effecttime).Subscribe(t2 =>
        {
            // This is the reverse of ShowBalloon: e.g. 0.05 s in gives a scale of about 0.67.
            // Completion forces 0 before the cleanup.
            float scale = 1f - t2 / effecttime;
            targetBalloon.transform.localScale = new Vector3(scale, scale, scale);

        }, () =>
        {
            targetBalloon.transform.localScale = new Vector3(0f, 0f, 0f);

            // 念のため文字も非表示にしたりテキストを空にしておく
            ChangeTextAlpha(targetBalloon.GetComponentInChildren<SwitchingText>(), 0);
            // The zero alpha set just above keeps the next line's text invisible during ShowText's
            // first 0.1 s delay, because ShowText does not reset alpha before that delay.
            targetBalloon.GetComponentInChildren<SwitchingText>().text = string.Empty;
            targetBalloon.gameObject.SetActive(false);

            onEnded();
        }).AddTo(this.gameObject);
    }
    /// <summary>
    /// テキストを表示
    /// </summary>
    private void ShowText(CommandText command, Image targetBalloon, System.Action onEnded)
    {
        SwitchingText targetText = targetBalloon.GetComponentInChildren<SwitchingText>();
        targetText.text = command.Text;

        // An empty SeFile means no sound effect.
        if(command.SeFile != string.Empty)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(command.SeFile);
        }

        float effecttime = 0.1f;
        // This first stream is only a 0.1 s delay with nothing done per frame. Its completion
        // starts a second 0.1 s stream that fades the text in, so the text is fully opaque about
        // 0.2 s after ShowText begins.
        this.UpdateAsObservable().Select(_ => Time.deltaTime).Scan((a, b) => a + b).TakeWhile(t => t <= effecttime).Subscribe(t2 =>
        {

        }, () =>
        {
            // Step2：透明→不透明

            float effecttime2 = 0.1f;
            this.UpdateAsObservable().Select(_ => Time.deltaTime).Scan((a, b) => a + b).TakeWhile(t => t <= effecttime2).Subscribe(t2 =>
            {
                ChangeTextAlpha(targetText, t2 / effecttime2);
            }, () =>
            {
                ChangeTextAlpha(targetText, 1f);
                onEnded();
            }).AddTo(this.gameObject);
        }).AddTo(this.gameObject);
    }
    /// <summary>
    /// マウス追従スクリプトのOnFocus,LostFocusによるフォーカスのCanvasGroupのalpha書き換えを回避するためにCanvasGroupスクリプトを取得してalpha値を変更する
    /// </summary>
    private void ChangeTextAlpha(SwitchingText targetText, float alpha)
    {
        CanvasGroup canvasGruop = targetText.GetComponent<CanvasGroup>();
        canvasGruop.alpha = alpha;
    }
}
