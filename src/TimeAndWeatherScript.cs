/*
 * Tints every background sprite to match the time of day and the weather. Whenever the game's
 * total time changes, it picks a colour for the current hour type and tweens all renderers to it
 * over one second. A weather change on its own does not trigger a retint.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System.Linq;

public class TimeAndWeatherScript : MonoBehaviour
{

    //時間帯・天候ごとの色管理(朝)
    public List<Color> MorningColor = new List<Color>();

    //時間帯・天候ごとの色管理(昼)
    public List<Color> NoonColor = new List<Color>();

    //時間帯・天候ごとの色管理(夕)
    public List<Color> EveningColor = new List<Color>();

    //時間帯・天候ごとの色管理(夜)
    public List<Color> NightColor = new List<Color>();

    //背景に当たっている画像
    public List<SpriteRenderer> BackGroundImage = new List<SpriteRenderer>();


    // Use this for initialization
    void Start()
    {
        //データ取得のイベント
        this.gameObject.ObserveEveryValueChanged(_ => TestGameController.Instance.Data.GameTime.Total)
                       .Subscribe(x =>
                       {
                           //現在の時間を獲得
                           CheckTimeZone();
                       }).AddTo(this.gameObject);

    }

    // Update is called once per frame
    void Update()
    {

    }

    //時間を確認
    void CheckTimeZone()
    {
        //時間確認
        int time = TestGameController.Instance.Data.GameTime.HourType;
        //天候を確認
        int weather = TestGameController.Instance.Data.Weather;

        int id = 0;
        // Index 1 holds the colour shared by cloud and rain, and every other weather uses index 0.
        // Each list therefore needs at least two entries.
        if(weather == (int)WEATHER.CLOUD || weather == (int)WEATHER.RAIN) { id = 1; }

        // Hour types 0 to 3 map to morning, noon, evening and night. Any other value leaves the
        // colour unchanged.
        switch (time)
        {
            case 0: ValueChange(MorningColor[id]);break;
            case 1: ValueChange(NoonColor[id]);break;
            case 2: ValueChange(EveningColor[id]); break;
            case 3: ValueChange(NightColor[id]); break;
        }
    }

    void ValueChange(Color color)
    {
        // The tween starts from the first renderer's current colour, and iTween calls ChangeColor
        // by name on each step. All renderers therefore follow the first one.
        iTween.ValueTo(this.gameObject, iTween.Hash("from",BackGroundImage[0].color, "to", color,"time",1f,"onupdate","ChangeColor"));
    }

    /// <summary>
    /// 色を変える処理
    /// </summary>
    /// <param name="color"></param>
    public void ChangeColor(Color color)
    {
        for (int i = 0; i < BackGroundImage.Count; i++)
        {
            BackGroundImage[i].color = color;
        }
    }


    // テスト用処理
    public void AddTime()
    {
        // Changing the time updates Total, which retints the background through the subscription
        // in Start.
        TestGameController.Instance.Data.AddTime(180);
    }

    /// <summary>
    /// 任意の天候画像を渡す
    /// </summary>
    /// <param name="imageName"></param>
    public void ChangeTexture(string imageName)
    {
        // Only the first renderer's sprite is replaced.
        BackGroundImage[0].sprite = AddMasterData.GetWindowSprite(imageName);
    }
}
