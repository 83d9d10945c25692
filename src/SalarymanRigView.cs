/*
 * Plays the salaryman's requested reactions and animations from SalarymanManager on this Animator
 * and moves the rig between the AdventureCharacter and Default layers as fades run. Each request
 * sets Animator parameters and registers an AnimationChecker finish callback that writes None back
 * to the manager, so a repeat of the same request is seen as a change. The controller object is
 * hidden at start.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class SalarymanRigView : MonoBehaviour
{
    [SerializeField]
    GameObject controller;

    void Start()
    {
        ShowHideController(0);

        gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<SalarymanManager>.Instance.AdvReaction)
            .Subscribe(x => {
                CheckAdventureReaction(x);
            }).AddTo(gameObject);

        gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<SalarymanManager>.Instance.Anim)
            .Subscribe(x => {
                ChangeAnim(x);
            }).AddTo(gameObject);

        gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<FadeManager>.Instance.Mode)
            .Subscribe(x => {
                CheckFade(x);
            }).AddTo(gameObject);
    }

    void CheckAdventureReaction(CharacterReaction reaction)
    {
        string animationName = string.Empty;

        switch (reaction)
        {
            case CharacterReaction.Positive:
                animationName = "OnPositive";
                break;
            case CharacterReaction.Special1:
                animationName = "OnWarp";
                break;
            case CharacterReaction.Special2:
                animationName = "OnManipulate";
                break;
            case CharacterReaction.Special3:
                animationName = "OnManupilate2";
                break;
            case CharacterReaction.Special4:
                animationName = "OnTransfer";
                break;
            default:
                break;
        }


        // Positive and the four Special reactions are mapped; any other value, None included,
        // returns without touching the Animator.
        if (animationName == string.Empty)
        {
            return;
        }


        var animator = GetComponent<Animator>();
        // Every parameter is passed to SetBool(false) here, whatever its type, before the chosen
        // one is set true.
        foreach (var p in animator.parameters)
        {
            animator.SetBool(p.name, false);
        }

        animator.SetBool(animationName, true);

        // Assigning FinishedAction replaces any earlier callback, so a later ChangeAnim call takes
        // over the finish handling.
        GetComponent<AnimationChecker>().FinishedAction = () => {
            animator.SetBool(animationName, false);

            SingletonMonoBehaviour<SalarymanManager>.Instance.AdvReaction = CharacterReaction.None;
        };
    }

    void ChangeAnim(SalarymanAnim anim)
    {
        var animator = GetComponent<Animator>();
        switch (anim)
        {
            // None clears all bool parameters, and Warp and Translate fire triggers. Values
            // without a case set nothing but still register the callback below.
            case SalarymanAnim.None:
                foreach (var p in animator.parameters)
                {
                    if (p.type == AnimatorControllerParameterType.Bool)
                    {
                        animator.SetBool(p.name, false);
                    }
                }
                break;
            case SalarymanAnim.Warp:
                animator.SetTrigger("OnWarp");
                break;
            case SalarymanAnim.Translate:
                animator.SetTrigger("OnTranslate");
                break;
        }

        GetComponent<AnimationChecker>().FinishedAction = () => {
            SingletonMonoBehaviour<SalarymanManager>.Instance.Anim = SalarymanAnim.None;
        };
    }

    void CheckFade(FadeMode mode)
    {
        switch (mode)
        {
            // With no fade running, the layer follows AdventureManager's flag; fade-in forces
            // Default and fade-out leaves the layer alone.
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

        // Each call starts its own timer, which completes once summed deltaTime exceeds 0.2 s for
        // the adventure layer, or on the first frame with nonzero deltaTime for Default. Each
        // timer then applies its own layer.
        float effecttime = isAdventure ? 0.2f : 0;

        this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a, b) => a + b)
            .TakeWhile(t => t <= effecttime)
            .Subscribe(t2 =>
            {

            },
                        () =>
                        {
                            SetLayerAllChild(gameObject, isAdventure ? "AdventureCharacter" : "Default");
                        }).AddTo(gameObject);
    }

    void SetLayerAllChild(GameObject self, string layerName)
    {
        self.layer = LayerMask.NameToLayer(layerName);

        foreach (Transform child in self.transform)
        {
            SetLayerAllChild(child.gameObject, layerName);
        }
    }

    /// <summary>
    /// Shows the controller only for 1; 0 or any other value hides it.
    /// </summary>
    public void ShowHideController(int isShow)//0だと非表示1だと表示
    {
        controller.SetActive(isShow == 1);
    }
}
