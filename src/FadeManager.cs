using System;
using UnityEngine;

using UnityEngine.UI;

using UniRx;
using UniRx.Triggers;

public class FadeManager : SingletonMonoBehaviour<FadeManager>
{
    /// <summary>
    /// None means no fade is running. Fade calls rely on Mode returning to None or NowFade to
    /// finish.
    /// </summary>
    public FadeMode Mode = FadeMode.None;

    [SerializeField]
    private GameObject viewTop;

    void Start()
    {
        viewTop.SetActive(false);
    }

    public float FadeTime { get; private set; }

    /// <summary>
    /// フェード系処理をする
    /// </summary>
    /// <param name="command"></param>
    /// <param name="onEnded"></param>
    public void Fade(CommandFade command, Action onEnded)
    {
        FadeTime = command.FadeTime;
        // Fade-in or fade-out is combined with white or black to pick one of four modes.
        Mode = command.IsFadeIn ? (command.IsWhite ? FadeMode.FadeInWhite : FadeMode.FadeIn) : (command.IsWhite ? FadeMode.FadeOutWhite : FadeMode.FadeOut);

        // The overlay is turned on before a fade-in starts and turned off only after a fade-out
        // completes.
        if (command.IsFadeIn) viewTop.SetActive(true);

        // Completion is detected when Mode returns to None or NowFade, which happens outside this
        // class. First makes onEnded fire only once.
        this.UpdateAsObservable()
            .Where(_ => Mode == FadeMode.None || Mode == FadeMode.NowFade)
            .First()
            .Subscribe(_ =>
            {
                //フェードアウトだったらフェードの表示を切る
                if (!command.IsFadeIn) viewTop.SetActive(false);
                onEnded();
            }).AddTo(gameObject);
    }

    /// <summary>
    /// フェード系処理をする
    /// </summary>
    /// <param name="isFadeIn"></param>
    /// <param name="isTransparent"></param>
    /// <param name="onEnded"></param>
    /// <param name="fadeTime"></param>
    public void Fade(bool isFadeIn, bool isTransparent, Action onEnded, float fadeTime = 0.5f)
    {
        FadeTime = fadeTime;
        if (isFadeIn)
        {
            viewTop.SetActive(true);
            Mode = isTransparent ? FadeMode.FadeInHalf : FadeMode.FadeIn;
        }
        else
        {
            Mode = isTransparent ? FadeMode.FadeOutHalf : FadeMode.FadeOut;
        }

        this.UpdateAsObservable()
            .Where(_ => Mode == FadeMode.None || Mode == FadeMode.NowFade)
            .First()
            .Subscribe(_ =>
            {
                //フェードアウトだったらフェードの表示を切る
                if (!isFadeIn) viewTop.SetActive(false);

                onEnded();
            }).AddTo(gameObject);
    }
}
