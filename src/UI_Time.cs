/*
 * Redraws the day and time labels whenever GameTime.Total changes. Day is 0-based, e.g. Day 0
 * shows 1日目.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class UI_Time : MonoBehaviour
{
    public Text Day;
    public Text Time;

    private void Start()
    {
        gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.Total)
            .Subscribe(delegate (int _)
            {
                GameTime gameTime = SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime;
                Day.text = "" + (gameTime.Day + 1) + "日目";
                Time.text = "" + gameTime.GetTimeText();
            }).AddTo(gameObject);
    }
}
