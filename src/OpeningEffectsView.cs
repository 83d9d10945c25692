/*
 * Plays the opening sequence. It applies the player's sound volumes, shows the logo only if the
 * language setting allows it, hides the loading window, and starts the animator on the first frame
 * update. When the animation reaches its middle, it fires the "After" trigger. When that part
 * finishes, a new game starts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class OpeningEffectsView : MonoBehaviour
{
    [SerializeField] Image logoJP;
    [SerializeField] AudioSource audioSe1;
    [SerializeField] AudioSource audioSe2;

    [SerializeField] AudioSource audioBgm;

    private void Start()
    {
        SetAudioVolume();

        this.logoJP.gameObject.SetActive(LanguageInfo.Language.IsShowLogo);

        var animator = GetComponent<Animator>();
        // The animator stays off until the first Update, so the animation begins only after Start
        // has run.
        animator.enabled = false;

        LoadingWindowView.Hide(null);

        this.UpdateAsObservable()
            .First()
            .Subscribe(_ => { 
                animator.enabled = true;

                var checker = GetComponent<AnimationChecker>();
                checker.MiddleAction = () => { 
                    # region Skip
                    animator.SetTrigger("After");

                    checker.FinishedAction = () => {
                        TitleController.StartNewGame(false);
                    };
                    #endregion
                };
            })
            .AddTo(this.gameObject);
    }

    void SetAudioVolume()
    {
        if (AudioManager.Instance == null) return;

        var se = AudioManager.Instance.GetSEVolume();
        audioSe1.volume = se;
        audioSe2.volume = se;
        audioBgm.volume = AudioManager.Instance.GetBGMVolume();
    }
}
