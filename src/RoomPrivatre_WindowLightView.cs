/*
 * Rotates the window light masks between morning, evening and night poses with iTween, always in
 * local z and with linear easing. Each transition runs two tracks at once, and every track lasts 2
 * seconds. A track is either one 2-second tween, or two 1-second tweens where the first one's
 * oncomplete callback starts the second. A method moves only the masks whose pose differs from the
 * starting time of day. Each one therefore expects the masks to sit where the previous transition
 * left them: subLeftMask at 0 in evening and night, and subRightMask at 0 in morning and evening.
 */
using UnityEngine;

public class RoomPrivatre_WindowLightView : WindowLightView
{
    /// <summary>
    /// Lowers leftMask to -11.6 and then opens subLeftMask to 26.6, while rightMask turns to angle.
    /// subRightMask is expected to be at 0 already from evening.
    /// </summary>
    public override void EveningToMorning()
    {
        iTween.RotateTo
    (leftMask,
        iTween.Hash("z", -11.6f,
            "time", 1f,
            "easetype", iTween.EaseType.linear,
            "islocal", true,
            "oncompletetarget", this.gameObject,
            "oncomplete", (System.Action<object>)((object newVal) =>
            {
                iTween.RotateTo(subLeftMask,
                    iTween.Hash("z", 26.6f,
                    "time", 1f,
                    "easetype", iTween.EaseType.linear,
                    "islocal", true));
            })
        ));
        iTween.RotateTo(rightMask,
        iTween.Hash("z", angle,
            "time", 2f,
            "easetype", iTween.EaseType.linear,
            "islocal", true
        ));
    }

    /// <summary>
    /// Coming from night, subRightMask returns to 0 before rightMask turns to angle. In parallel,
    /// leftMask and then subLeftMask reach the same morning poses that EveningToMorning uses.
    /// </summary>
    public override void NightToMorning()
    {
        iTween.RotateTo(subRightMask,
        iTween.Hash("z", 0f,
            "time", 1f,
            "easetype", iTween.EaseType.linear,
            "islocal", true,
            "oncompletetarget", this.gameObject,
            "oncomplete", (System.Action<object>)((object newVal) =>
            {
                iTween.RotateTo(rightMask,
                        iTween.Hash("z", angle,
                        "time", 1f,
                        "easetype", iTween.EaseType.linear,
                        "islocal", true));
            })
        ));
        iTween.RotateTo(leftMask,
        iTween.Hash("z", -11.6f,
            "time", 1f,
            "easetype", iTween.EaseType.linear,
            "islocal", true,
            "oncompletetarget", this.gameObject,
            "oncomplete", (System.Action<object>)((object newVal) =>
            {
                iTween.RotateTo(subLeftMask,
                    iTween.Hash("z", 26.6f,
                    "time", 1f,
                    "easetype", iTween.EaseType.linear,
                    "islocal", true));
            })
        ));
    }

    /// <summary>
    /// subLeftMask closes to 0 before leftMask goes to -13.333333, while rightMask turns to
    /// 13.333333 over the full 2 seconds.
    /// </summary>
    public override void MorningToEvening()
    {
        iTween.RotateTo(
            subLeftMask,
                iTween.Hash(
                    "z", 0f,
                "time", 1f,
                "easetype", iTween.EaseType.linear,
                "islocal", true,
                "oncompletetarget", this.gameObject,
                "oncomplete", (System.Action<object>)((object newVal) =>
                {
                    iTween.RotateTo(
                        leftMask,
                        iTween.Hash(
                            "z", -13.333333f,
                        "time", 1f,
                        "easetype", iTween.EaseType.linear,
                        "islocal", true
                        ));
                })
        ));
        iTween.RotateTo(rightMask,
        iTween.Hash("z", 13.333333f,
            "time", 2f,
            "easetype", iTween.EaseType.linear,
            "islocal", true
        ));
    }

    /// <summary>
    /// subRightMask returns to 0 before rightMask goes to 13.333333. leftMask reaches -13.333333
    /// over 2 seconds, and subLeftMask stays at the 0 it holds at night.
    /// </summary>
    public override void NightToEvening()
    {
        iTween.RotateTo(subRightMask,
        iTween.Hash("z", 0f,
            "time", 1f,
            "easetype", iTween.EaseType.linear,
            "islocal", true,
            "oncompletetarget", this.gameObject,
            "oncomplete", (System.Action<object>)((object newVal) =>
            {
                iTween.RotateTo(rightMask,
                        iTween.Hash("z", 13.333333f,
                        "time", 1f,
                        "easetype", iTween.EaseType.linear,
                        "islocal", true));
            })
        ));
        iTween.RotateTo(leftMask,
        iTween.Hash("z", -13.333333f,
            "time", 2f,
            "easetype", iTween.EaseType.linear,
            "islocal", true
        ));
    }

    /// <summary>
    /// rightMask goes to 11.6 before subRightMask turns to -26.6. In parallel, subLeftMask closes
    /// to 0 before leftMask turns to the negated angle.
    /// </summary>
    public override void MorningToNight()
    {
        iTween.RotateTo(rightMask,
        iTween.Hash("z", 11.6f,
            "time", 1f,
            "easetype", iTween.EaseType.linear,
            "islocal", true,
            "oncompletetarget", this.gameObject,
            "oncomplete", (System.Action<object>)((object newVal) =>
            {
                iTween.RotateTo(subRightMask,
                    iTween.Hash("z", -26.6f,
                    "time", 1f,
                    "easetype", iTween.EaseType.linear,
                    "islocal", true));
            })
        ));
        iTween.RotateTo(
            subLeftMask,
                iTween.Hash(
                    "z", 0f,
                "time", 1f,
                "easetype", iTween.EaseType.linear,
                "islocal", true,
                "oncompletetarget", this.gameObject,
                "oncomplete", (System.Action<object>)((object newVal) =>
                {
                    iTween.RotateTo(
                        leftMask,
                        iTween.Hash(
                            "z", -angle,
                        "time", 1f,
                        "easetype", iTween.EaseType.linear,
                        "islocal", true
                        ));
                })
        ));
    }

    /// <summary>
    /// Uses the same right-side chain as MorningToNight. subLeftMask is already 0 in evening, so
    /// leftMask alone turns to the negated angle over 2 seconds.
    /// </summary>
    public override void EveningToNight()
    {
        iTween.RotateTo(rightMask,
        iTween.Hash("z", 11.6f,
            "time", 1f,
            "easetype", iTween.EaseType.linear,
            "islocal", true,
            "oncompletetarget", this.gameObject,
            "oncomplete", (System.Action<object>)((object newVal) =>
            {
                iTween.RotateTo(subRightMask,
                    iTween.Hash("z", -26.6f,
                    "time", 1f,
                    "easetype", iTween.EaseType.linear,
                    "islocal", true));
            })
        ));
        iTween.RotateTo(leftMask,
        iTween.Hash("z", -angle,
            "time", 2f,
            "easetype", iTween.EaseType.linear,
            "islocal", true
        ));
    }
}
