/*
 * Shows the in-game day and a two-digit clock taken from the game controller's GameTime. Both are
 * redrawn whenever the time total or the IsDayHide flag changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class UI_DayTime : MonoBehaviour {
	public bool IsDayHide = false;

	[SerializeField] private Text day;
	[SerializeField] private Text dayTitle;
	[SerializeField] private Text hour_0;
	[SerializeField] private Text hour_00;
	[SerializeField] private Text min_0;
	[SerializeField] private Text min_00;

	private void Start() {
		SetTime();

		this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.Total).Subscribe(x => {
			SetDay();
			SetTime();
		}).AddTo(this.gameObject);

		this.gameObject.ObserveEveryValueChanged(_ => IsDayHide).Subscribe(x => {
			SetDay();
			SetTime();
		}).AddTo(this.gameObject);
	}

	private void SetDay() {
		GameTime gameTime = SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime;
		
		// Day is shown one higher than stored, so a Day of 0 reads "1".
		this.day.text = string.Empty + (gameTime.Day + 1);

		day.gameObject.SetActive(!IsDayHide);
		dayTitle.gameObject.SetActive(!IsDayHide);
	}

	private void SetTime() {
		GameTime gameTime = SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime;

		// Each digit has its own Text, so hour 9 gives "0" and "9", and minute 45 gives "4" and
		// "5".
		this.hour_00.text = string.Empty + gameTime.Hour / 10;
		this.hour_0.text = string.Empty + gameTime.Hour % 10;
		
		this.min_00.text = string.Empty + gameTime.Minute / 10;
		this.min_0.text = string.Empty + gameTime.Minute % 10;
	}
}
