/*
 * Mirrors state from RobotManager, AdventureManager and FadeManager onto this robot's Animator and
 * render layer, polling each value every frame and acting when it changes. Each reaction or
 * animation request sets Animator parameters and registers an AnimationChecker finish callback.
 * That callback writes None back to RobotManager, so a repeat of the same request is seen as a new
 * change. Fade and adventure changes move the whole hierarchy between the AdventureCharacter and
 * Default layers after a delay, and a newer layer request cancels that delay.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class RobotRigView : MonoBehaviour
{
    /// <summary>
    /// Holds the pending layer-switch timer. ChangeLayer disposes it to cancel that switch and
    /// creates a fresh one, as a SingleAssignmentDisposable takes only one assignment.
    /// </summary>
    SingleAssignmentDisposable disposable = new SingleAssignmentDisposable();

    void Start()
    {
        gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<RobotManager>.Instance.AdvReaction)
            .Subscribe(x  =>
                {
                    CheckAdventureReaction(x);
                }).AddTo(gameObject);

        gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<RobotManager>.Instance.Anim)
            .Subscribe(x =>
                {
                    ChangeAnim(x);
                }).AddTo(gameObject);

        gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure)
            .Subscribe(x  =>
            {
                CheckAdventureTiming(x);
            }).AddTo(gameObject);

        gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<FadeManager>.Instance.Mode)
            .Subscribe(x => 
            {
                CheckFade(x);
            }).AddTo(gameObject);
    }

    void CheckAdventureReaction(CharacterReaction reaction)
    {
        string animationName = string.Empty;

        switch (reaction)
        {
            case CharacterReaction.Underground:
                animationName = "OnUnderground";
                break;
            case CharacterReaction.Escape:
                animationName = "OnEscape";
                break;
            case CharacterReaction.Reset:
                animationName = "Reset";
                break;
            case CharacterReaction.Negative:
                animationName = "OnNegative";
                break;
            case CharacterReaction.CreatureTouch:
                animationName = "OnCreatureTouch";
                break;
            case CharacterReaction.CreatureTouchReturn:
                animationName = "OnCreatureTouchReturn";
                break;
            case CharacterReaction.Surprise:
                animationName = "OnSurprise";
                break;
            case CharacterReaction.FallDown:
                animationName = "OnFalldown";
                break;
            case CharacterReaction.Special1:
                animationName = "Special1";
                break;
            case CharacterReaction.Special2:
                animationName = "Special2";
                break;
            default:
                break;
        }


        // Unmapped reactions, including the None written back by the finish callback, return here
        // without touching the Animator.
        if (animationName == string.Empty)
        {
            return;
        }

        
        var animator = GetComponent<Animator>();
        // Every bool parameter is cleared first so only the new reaction's bool is true.
        foreach (var p in animator.parameters)
        {
            if (p.type == AnimatorControllerParameterType.Bool)
            {
                animator.SetBool(p.name, false);
            }
        }

        animator.SetBool(animationName, true);

        // Assigning FinishedAction replaces any earlier callback, so only the latest reaction or
        // animation request is finished. This one clears its bool and resets AdvReaction so the
        // same reaction can play again.
        GetComponent<AnimationChecker>().FinishedAction = () => {
            animator.SetBool(animationName, false);

            SingletonMonoBehaviour<RobotManager>.Instance.AdvReaction = CharacterReaction.None;
        };
    }

    void ChangeAnim(RobotAnim anim)
    {
        var animator = GetComponent<Animator>();
        switch (anim)
        {
            case RobotAnim.None:
                // None clears every bool parameter, which also ends the OnWalk bool set by Walk;
                // triggers are left as they are.
                foreach (var p in animator.parameters)
                {
                    if (p.type == AnimatorControllerParameterType.Bool)
                    {
                        animator.SetBool(p.name, false);
                    }

                }
                break;
            case RobotAnim.Warp:
                animator.SetTrigger("OnWarp");
                break;
            case RobotAnim.Shopping:
                animator.SetTrigger("OnShopping");
                break;
            case RobotAnim.Walk:
                animator.SetBool("OnWalk", true);
                break;
        }

        GetComponent<AnimationChecker>().FinishedAction = () => {
            SingletonMonoBehaviour<RobotManager>.Instance.Anim = RobotAnim.None;
        };
    }

    void CheckAdventureTiming(bool isAdventure)
    {
        // Only the end of an adventure changes the layer here; entering the adventure layer goes
        // through CheckFade.
        if (!isAdventure) 
        {
            ChangeLayer(false);
        }
    }

    void CheckFade(FadeMode mode)
    {
        switch (mode)
        {
            // With no fade running, the layer follows the adventure flag; fading in forces Default
            // and fading out keeps the current layer.
            case FadeMode.None:

                ChangeLayer(SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure);
                break;
            case FadeMode.FadeIn:
            case FadeMode.FadeInHalf:
                ChangeLayer(false);
                break;
            case FadeMode.FadeOut:
            case FadeMode.FadeOutHalf:
                break;
        }
    }

    void ChangeLayer(bool isAdventure) 
    {
        disposable.Dispose();

        disposable = new SingleAssignmentDisposable();

        float effecttime = isAdventure ? 0.2f : 0;

        // Sums deltaTime each frame and completes on the first frame the sum exceeds effecttime.
        // At 0.016 s per frame the 0.2 s adventure delay ends on the 13th frame (0.208 s), while
        // the 0 delay ends on the first frame with nonzero deltaTime. While Time.timeScale is 0
        // the sum stays 0 and the switch waits.
        disposable.Disposable = this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a, b) => a + b) 
            .TakeWhile(t => t <= effecttime)
            .Subscribe(t2 => 
                           {
                               
                           },
                        () => 
                            {
                                SetLayerAllChild(gameObject, isAdventure ? "AdventureCharacter" : "Default");
                                disposable.Dispose();
                            }).AddTo(gameObject);
    }

    void SetLayerAllChild(GameObject self, string layerName)
    {
        self.layer = LayerMask.NameToLayer(layerName);

        // Recurses through every descendant so the whole rig changes layer together.
        foreach (Transform child in self.transform)
        {
            SetLayerAllChild(child.gameObject, layerName);
        }
    }
}
