/*
 * Drives wind reactions for scenery animators. Weather changes switch their wind flags between
 * normal and storm, and Update flips a shared PatternFlag at random about every 2.5 s. A plant
 * animation event sweeps a separate wind sprite sideways before snapping it back to defaultPos,
 * which Start captures.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System.Linq;

public class WindScript : MonoBehaviour
{
    //風を受けて揺れるアニメーション
    [SerializeField]
    private List<Animator> animatorList = new List<Animator>();

    //狐のみ別で動く風のオブジェクト
    [SerializeField]
    private GameObject windSpriteObj;

    [SerializeField]
    private PlantAnimationEvent plantEvent;

    /// <summary>
    /// World position captured in Start; the sweep takes its y and z from here and returns to it.
    /// </summary>
    private Vector3 defaultPos;

    //エフェクトの追加時間
    private float effectTimeCount;

    // Use this for initialization
    void Start()
    {
        //天候チェック
        CheckWeather();
        //天候UpdateEvery
        this.gameObject.ObserveEveryValueChanged(_ => TestGameController.Instance.Data.Weather)
                       .Subscribe(x =>
                       {
                           //現在の天候値を獲得
                           CheckWeather();
                       }).AddTo(this.gameObject);


        //風の初期位置として保持しておく
        defaultPos = windSpriteObj.transform.position;

        //狐の位置を変化させるイベントを
        plantEvent.EventAction = () =>
        {
            // defaultPos is set before this callback is assigned, so a sweep always has a valid
            // reset point.
            WindSpritePlay();
        };
    }

    // Update is called once per frame
    void Update()
    {
        CheckPattern();
    }

    //風のリアクションの元となるアニメーションフラグ切り替え
    void CheckPattern()
    {
        // The counter fires on the first frame past 2.5 s. Random.Range(0, 2) then gives 0 or 1, a
        // fair coin, and every animator gets the same result. Resetting to 0 discards any
        // overshoot.
        effectTimeCount += Time.deltaTime;
        if (effectTimeCount > 2.5f)
        {
            bool changeFlag = 0 == UnityEngine.Random.Range(0, 2);
            for (int i = 0; i < animatorList.Count; i++)
            {
                animatorList[i].SetBool("PatternFlag", changeFlag);
            }
            effectTimeCount = 0f;
        }
    }

    //渡された値でチェックする
    void CheckWeather()
    {
        var weather = TestGameController.Instance.Data.Weather;
        switch (weather)
        {
            case (int)WEATHER.STORM:
                WindStrong(); break;
            default:
                WindNormal(); break;
        }
    }

    /// <summary>
    /// 強風アニメーションに変更
    /// </summary>
    public void WindStrong()
    {
        SetWindAnimation(true);
    }

    /// <summary>
    /// 通常アニメーションの変更
    /// </summary>
    public void WindNormal()
    {
        SetWindAnimation(false);
    }

    /// <summary>
    /// 強風アニメーションを再生
    /// </summary>
    /// <param name="isStrong"></param>
    public void SetWindAnimation(bool isStrong)
    {
        for (int i = 0; i < animatorList.Count; i++)
        {
            // The two flags are always set as opposites, so each animator is in exactly one wind
            // state.
            animatorList[i].SetBool("WindFlag", !isStrong);
            animatorList[i].SetBool("StrongWindFlag", isStrong);
        }
    }

    //狐用の演出用
    public void WindSpritePlay()
    {
        // Moves from the sprite's current world x to 13 over 1 s. iTween calls WindSpriteValue by
        // name on each step and WindSpriteReset when the move completes.
        iTween.ValueTo(
            this.gameObject,
            iTween.Hash(
                "from", windSpriteObj.transform.position.x,
                "to", 13f, "time", 1f,
                "onupdate", "WindSpriteValue",
                "oncomplete", "WindSpriteReset",
                "oncompletetarget", this.gameObject
            )
        );
    }

    public void WindSpriteValue(float value)
    {
        // Only x follows the tween; y and z are pinned to defaultPos.
        windSpriteObj.transform.position = new Vector3(value, defaultPos.y, defaultPos.z);
    }

    public void WindSpriteReset()
    {
        windSpriteObj.transform.position = defaultPos;
    }
}
