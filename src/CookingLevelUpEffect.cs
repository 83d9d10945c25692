/*
 * Keeps a cooking-level label current and plays a level-up animation when the level changes,
 * except at level 1 or while the game controller reports loading. nowAnimation blocks a retrigger
 * until the AnimationChecker reports that the animation has finished.
 */
using UnityEngine;
using UniRx;

public class CookingLevelUpEffect : MonoBehaviour
{
    [SerializeField]
    private SwitchingText cookingLv;

    private Animator animator;
    private AnimationChecker checker;
    private bool nowAnimation = false;

    // Use this for initialization
    void Start ()
    {
        animator = this.GetComponent<Animator>();
        checker = this.GetComponent<AnimationChecker>();
        this.gameObject.ObserveEveryValueChanged(_ => TestGameController.Instance.Data.CookingLv)
            .Subscribe(x =>
            {
                cookingLv.Format(Const.TestMasterTag.COOKING_LEVEL, x);
                // 最初の一回は効果を発動しない。
                if (x != 1 && !TestGameController.Instance.IsLoading)
                {
                    PlayEffect();
                }
            }).AddTo(this.gameObject);
    }

    public void PlayEffect()
    {
        // Level-ups that arrive during the animation are dropped, not queued.
        if (!nowAnimation)
        {
            nowAnimation = true;
            animator.SetTrigger("Play");
            checker.FinishedAction = () =>
            {
                nowAnimation = false;
            };
        }
    }
}
