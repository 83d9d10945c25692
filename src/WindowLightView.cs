/*
 * Tints a window light sprite and turns four light masks to follow the in-game hour type and
 * weather. Every change of total game time restarts a two-second colour tween. Only a change of
 * hour type moves the masks, with the rotation picked by the previous and the new hour type, which
 * preHourType carries between calls. The check against preHourType in Start runs before RotateMask
 * updates it, so running mask tweens are stopped only when the hour type actually changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class WindowLightView : MonoBehaviour
{
    [SerializeField]
    public SpriteRenderer lightSprite;
    /// <summary>
    /// Target colours for hour types 0 to 3 when the weather uses the per-hour colours.
    /// </summary>
    public Color MorningColor;//朝
    public Color NoonColor;//昼
    public Color EveningColor;//夕
    public Color NightColor;//夜
    /// <summary>
    /// Masks turned about z by the transition methods; each sub mask moves in sequence with the
    /// main mask on its side.
    /// </summary>
    public GameObject rightMask;
    public GameObject leftMask;
    public GameObject subRightMask;
    public GameObject subLeftMask;
    /// <summary>
    /// rotateTime is the colour fade length in seconds. The longest chain of each mask transition
    /// also lasts 2 s, so colour and masks settle together.
    /// </summary>
    [System.NonSerialized]
    public const float rotateTime = 2f;
    /// <summary>
    /// angle is 40 degrees: rightMask goes to +40 for morning and noon, and leftMask goes to -40
    /// for night.
    /// </summary>
    [System.NonSerialized]
    public const float angle = 20f * 2f;  //ずらす角度
    /// <summary>
    /// Hour type the masks were last turned toward. It starts at 0, so if the first observed hour
    /// type is 3, the mismatch stops tweens and runs MorningToNight.
    /// </summary>
    [System.NonSerialized]
    public int preHourType = 0;

    public void Start()
    {
        // Any change of total game time starts a new colour tween; a change of hour type also
        // cancels running mask tweens before the new rotation starts.
        gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.Total)
            .Subscribe(x =>
            {
                if (SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.HourType != preHourType) StopTween();
                ChangeLightColor();
                RotateMask();
            }).AddTo(gameObject);
    }

    //天気による切り替え
    public void ChangeLightColor()
    {
        // Weather 0 and 3 use the per-hour colours and 1 and 2 the rain colours; any other value
        // leaves the colour as it is.
        switch (SingletonMonoBehaviour<TestGameController>.Instance.Data.Weather)
        {
            case 0:
            case 3:
                ChangeSunnyWindColor();
                break;
            case 1:
            case 2:
                ChangeRainThunderColor();
                break;
        }
    }

    //晴れと風の時の色切り替え
    public void ChangeSunnyWindColor()
    {
        // Fades from the sprite's current colour over rotateTime. With no onupdatetarget given,
        // iTween sends each step to a ColorChange method on lightSprite's GameObject.
        int timeType = SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.HourType;
        Color nextColor = new Color(1f, 1f, 1f, 1f);
        // An hour type outside 0 to 3 fades to opaque white.
        switch (timeType)
        {
            case 0:
                nextColor = MorningColor;
                break;
            case 1:
                nextColor = NoonColor;
                break;
            case 2:
                nextColor = EveningColor;
                break;
            case 3:
                nextColor = NightColor;
                break;
        }
        //フェード処理
        iTween.ValueTo(lightSprite.gameObject,
            iTween.Hash("from", lightSprite.color,
                        "to", nextColor,
                        "time", rotateTime,
                        "onupdate", "ColorChange"
            )
        );
    }

    //雨と雷の時の色切り替え
    public void ChangeRainThunderColor()
    {
        int timeType = SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.HourType;
        Color shadowNightColor = new Color(0f, 0f, 0f, 0f);
        Color shadowColor = new Color(1f, 1f, 1f, 0.1f);
        // Night fades to fully transparent black and any other hour to white at 0.1 alpha, using
        // the same fade as ChangeSunnyWindColor.
        Color nextColor = timeType == 3 ? shadowNightColor : shadowColor;

        //フェード処理
        iTween.ValueTo(lightSprite.gameObject,
            iTween.Hash("from", lightSprite.color,
                        "to", nextColor,
                        "time", rotateTime,
                        "onupdate", "ColorChange"
            )
        );
    }

    /// <summary>
    /// Receives the colour tween's per-step values.
    /// </summary>
    public void ColorChange(Color color)
    {
        lightSprite.color = color;
    }

    //時間による光のマスクの回転
    public void RotateMask()
    {
        // Dispatches on the new hour type. Each To method then picks the transition from
        // preHourType, which is overwritten only after the tweens have started.
        switch (SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.HourType)
        {
            case 0:
                ToMorningRotation();
                break;
            case 1:
                ToNoonRotation();
                break;
            case 2:
                ToEveningRotation();
                break;
            case 3:
                ToNightRotation();
                break;
        }
        preHourType = SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.HourType;
    }

    //次の時間が朝の場合
    public void ToMorningRotation()
    {
        // Only a change from evening (2) or night (3) rotates; coming from noon, or staying in
        // morning, leaves the masks where they are.
        switch (preHourType)
        {
            case 2:
                EveningToMorning();
                break;
            case 3:
                NightToMorning();
                break;
        }
    }

    //次の時間が昼の場合
    public void ToNoonRotation()
    {
        // Uses the same transitions as morning; a change from morning to noon starts none.
        switch (preHourType)
        {
            case 2:
                EveningToMorning();
                break;
            case 3:
                NightToMorning();
                break;
        }
    }

    //次の時間が夕の場合
    public void ToEveningRotation()
    {
        // Morning and noon both lead into MorningToEvening; staying in evening starts nothing.
        switch (preHourType)
        {
            case 0:
                MorningToEvening();
                break;
            case 1:
                MorningToEvening();
                break;
            case 3:
                NightToEvening();
                break;
        }
    }

    //次の時間が夜の場合
    public void ToNightRotation()
    {
        // Morning and noon both lead into MorningToNight; staying in night starts nothing.
        switch (preHourType)
        {
            case 0:
                MorningToNight();
                break;
            case 1:
                MorningToNight();
                break;
            case 2:
                EveningToNight();
                break;
        }
    }

    //すでに動いている場合に止める
    public void StopTween()
    {
        // iTween.Stop ends every tween on each mask, so the oncomplete callback of a stopped first
        // step never runs and its second step never starts. The next transition starts from
        // whatever angles were reached.
        iTween.Stop(subLeftMask);
        iTween.Stop(leftMask);
        iTween.Stop(subRightMask);
        iTween.Stop(rightMask);
    }

    //夕方から朝にかけて
    public virtual void EveningToMorning()
    {
        // leftMask turns to 0 over 1 s and then subLeftMask turns to 10, while rightMask turns to
        // angle (40) during the first second, so the longest chain takes 2 s. Values are z Euler
        // angles in degrees.
        iTween.RotateTo(leftMask, iTween.Hash("z", 0f,
                                              "time", 1f,
                                              "easetype", iTween.EaseType.linear,
                                              "oncompletetarget", gameObject,
                                              "oncomplete",
                                              new System.Action<object>((object newVal) =>
                                              {
                                                  iTween.RotateTo(subLeftMask, iTween.Hash("z", 10f,
                                                                                           "time", 1f,
                                                                                           "easetype", iTween.EaseType.linear));
                                              })));
        iTween.RotateTo(rightMask, iTween.Hash("z", angle,
                                              "time", 1f,
                                              "easetype", iTween.EaseType.linear));
    }

    //夜から朝にかけて
    public virtual void NightToMorning()
    {
        // Both sides run two-step chains in parallel, each step taking 1 s: subRightMask goes to 0
        // then rightMask to 40, and leftMask goes to 0 then subLeftMask to 10.
        iTween.RotateTo(subRightMask, iTween.Hash("z", 0f,
                                                  "time", 1f,
                                                  "easetype", iTween.EaseType.linear,
                                                  "oncompletetarget", gameObject,
                                                  "oncomplete",
                                                  new System.Action<object>((object newVal) =>
                                                  {
                                                      iTween.RotateTo(rightMask, iTween.Hash("z", angle,
                                                                                               "time", 1f,
                                                                                               "easetype", iTween.EaseType.linear));
                                                  })));
        iTween.RotateTo(leftMask, iTween.Hash("z", 0f,
                                              "time", 1f,
                                              "easetype", iTween.EaseType.linear,
                                              "oncompletetarget", gameObject,
                                              "oncomplete",
                                              new System.Action<object>((object newVal) =>                                              {
                                                  iTween.RotateTo(subLeftMask, iTween.Hash("z", 10f,
                                                                                           "time", 1f,
                                                                                           "easetype", iTween.EaseType.linear));
                                              })));
    }

    //朝から夕にかけて
    public virtual void MorningToEvening()
    {
        // subLeftMask reaches 0 before leftMask turns to -13.333333, while rightMask turns to
        // 13.333333 over the full 2 s, so both main masks settle at the same moment.
        iTween.RotateTo(subLeftMask, iTween.Hash("z", 0f,
                                                 "time", 1f,
                                                 "easetype", iTween.EaseType.linear,
                                                 "oncompletetarget", gameObject,
                                                 "oncomplete",
                                                 new System.Action<object>((object newVal) =>                                                  {
                                                     iTween.RotateTo(leftMask, iTween.Hash("z", -13.333333f,
                                                                                           "time", 1f,
                                                                                           "easetype", iTween.EaseType.linear));
                                                 })));
        iTween.RotateTo(rightMask, iTween.Hash("z", 13.333333f,
                                              "time", 2f,
                                              "easetype", iTween.EaseType.linear));
    }

    //夜から夕にかけて
    public virtual void NightToEvening()
    {
        // Mirrors MorningToEvening: subRightMask returns to 0 before rightMask turns to 13.333333,
        // while leftMask takes 2 s to reach -13.333333.
        iTween.RotateTo(subRightMask, iTween.Hash("z", 0f,
                                                  "time", 1f,
                                                  "easetype", iTween.EaseType.linear,
                                                  "oncompletetarget", gameObject,
                                                  "oncomplete",
                                                  new System.Action<object>((object newVal) =>
                                                  {
                                                      iTween.RotateTo(rightMask, iTween.Hash("z", 13.333333f,
                                                                                               "time", 1f,
                                                                                               "easetype", iTween.EaseType.linear));
                                                  })));
        iTween.RotateTo(leftMask, iTween.Hash("z", -13.333333f,
                                              "time", 2f,
                                              "easetype", iTween.EaseType.linear));
    }

    //朝から夜にかけて
    public virtual void MorningToNight()
    {
        // rightMask goes to 0 then subRightMask to -10, while subLeftMask goes to 0 then leftMask
        // to -angle (-40); each step lasts 1 s.
        iTween.RotateTo(rightMask, iTween.Hash("z", 0f,
                                              "time", 1f,
                                              "easetype", iTween.EaseType.linear,
                                              "oncompletetarget", gameObject,
                                              "oncomplete",
                                              new System.Action<object>((object newVal) =>
                                              {
                                                  iTween.RotateTo(subRightMask, iTween.Hash("z", -10f,
                                                                                           "time", 1f,
                                                                                           "easetype", iTween.EaseType.linear));
                                              })));
        iTween.RotateTo(subLeftMask, iTween.Hash("z", 0f,
                                                 "time", 1f,
                                                 "easetype", iTween.EaseType.linear,
                                                 "oncompletetarget", gameObject,
                                                 "oncomplete",
                                                 new System.Action<object>((object newVal) =>
                                                 {
                                                     iTween.RotateTo(leftMask, iTween.Hash("z", -angle,
                                                                                           "time", 1f,
                                                                                           "easetype", iTween.EaseType.linear));
                                                 })));
    }

    //夕から夜にかけて
    public virtual void EveningToNight()
    {
        // The right side moves as in MorningToNight, while leftMask turns straight to -angle in 1
        // s without moving subLeftMask.
        iTween.RotateTo(rightMask, iTween.Hash("z", 0f,
                                              "time", 1f,
                                              "easetype", iTween.EaseType.linear,
                                              "oncompletetarget", gameObject,
                                              "oncomplete",
                                              new System.Action<object>((object newVal) =>
                                              {
                                                  iTween.RotateTo(subRightMask, iTween.Hash("z", -10f,
                                                                                           "time", 1f,
                                                                                           "easetype", iTween.EaseType.linear));
                                              })));
        iTween.RotateTo(leftMask, iTween.Hash("z", -angle,
                                              "time", 1f,
                                              "easetype", iTween.EaseType.linear));
    }
}
