/*
 * Toggles the bag and sub-mission panels through their animators' ACTIVE bools, closing one before
 * opening the other so they are not shown together. The parameterless overloads flip the current
 * animator state. IsShowBag and IsShowMission mirror the last value set.
 */
using UnityEngine;

public class MenuFrontUI : SingletonMonoBehaviour<MenuFrontUI>
{
    public bool IsShowBag { get; private set; }
    public bool IsShowMission { get; private set; }

    public Animator BagAnimator;
    public Animator SubMissionAnimator;

    //============================== Public Method

    /// <summary>
    /// （バッグ）表示非表示。
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowHideBag(bool isShow)
    {
        // もしサブミッションを見てたら。
        if (SubMissionAnimator.GetBool(Const.AnimatorBool.ACTIVE))
        {
            // When only the sub-mission panel is active, this nested call finds the bag inactive,
            // so it closes the sub-mission panel without calling back here.
            ShowHideSubMission(false);
        }
        BagAnimator.SetBool(Const.AnimatorBool.ACTIVE, isShow);
        IsShowBag = isShow;
    }

    /// <summary>
    /// （サブミッション）表示非表示。
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowHideSubMission(bool isShow)
    {
        // もしバッグを見てたら。
        if (BagAnimator.GetBool(Const.AnimatorBool.ACTIVE))
        {
            ShowHideBag(false);
        }
        SubMissionAnimator.SetBool(Const.AnimatorBool.ACTIVE, isShow);
        IsShowMission = isShow;
    }

    /// <summary>
    /// （バッグ）表示非表示。
    /// </summary>
    public void ShowHideBag()
    {
        ShowHideBag(!BagAnimator.GetBool(Const.AnimatorBool.ACTIVE));
    }

    /// <summary>
    /// （サブミッション）表示非表示。
    /// </summary>
    public void ShowHideSubMission()
    {
        ShowHideSubMission(!SubMissionAnimator.GetBool(Const.AnimatorBool.ACTIVE));
    }
}
