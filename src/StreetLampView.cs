/*
 * Drives a street lamp's colours from the in-game clock. On each change of total game time,
 * HourType picks the evening, night or default colours, and iTween fades the Light sprite and
 * every LightEffect sprite to them over one second, calling ChangeColor and LightChangeColor by
 * name on each step. Show and Hide separately fade the first LightEffect sprite's alpha in or out
 * over one second, then set DisplayFlag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class StreetLampView : MonoBehaviour {
	public SpriteRenderer Light;     // エフェクトテスト

	public Color NightColor;			// カラー 夜
	public Color NormalColor;           // カラー 通常
	public Color LightObjNormalColor;	// ライト通常のカラー
	public Color LightObjEveningColor;	// ライト夕方のカラー
	public Color LightObjNightColor;    // ライト夜のカラー
	
	
	public List<SpriteRenderer> LightEffect = new List<SpriteRenderer>();

	[NonSerialized]
	public bool DisplayFlag;

	float addcount = 0.02f;

	// Use this for initialization
	void Start () {
		// The current value is also emitted on subscribe, so colours are set once at start and
		// again whenever Total changes, starting new tweens each time.
		gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.Total)
			.Subscribe(x => {
			CheckTimeZone();
		}).AddTo(gameObject);
	}

	// タイムゾーンチェック
	private void CheckTimeZone(){
		switch((TestTimeInfo.PartTypes)SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.HourType){
			case TestTimeInfo.PartTypes.Evening:		// 夕方
			LightColorValueChange(LightObjEveningColor);// ライトカラーチェンジ 夕方のカラー
			ValueChange(NormalColor);					// 背景カラーチェンジ 通常のカラー
			break;
			case TestTimeInfo.PartTypes.Night:			// 夜
			LightColorValueChange(LightObjNightColor);  // ライトカラーチェンジ　夜のカラー	
			ValueChange(NightColor);					// 背景カラーチェンジ 夜のカラー
			break;
			default:									// 通常
			LightColorValueChange(LightObjNormalColor); // ライトカラーチェンジ　通常のカラー
			ValueChange(NormalColor);					// 背景カラーチェンジ 通常のカラー
			break;
		}
	}

	// Colorに切り替えの間隔を秒で渡す
	private void ValueChange(Color color){
		// The tween starts from LightEffect[0]'s current colour, so the list must not be empty,
		// and ChangeColor applies every step to all entries.
		iTween.ValueTo(this.gameObject, iTween.Hash("from",LightEffect[0].color,"to",color,"time",1.0f,"onupdate","ChangeColor"));
	}
	
	// Colorを変える
	public void ChangeColor(Color color){
		for(var i = 0; i < LightEffect.Count; i++){
			LightEffect[i].color = color;
		}
	}

	// Color変更
	private void LightColorValueChange(Color color){
		iTween.ValueTo(this.gameObject, iTween.Hash("from",Light.color,"to",color,"time",1.0f,"onupdate","LightChangeColor"));
	}
	
	// Lightオブジェクトの方を変える
	public void LightChangeColor(Color color){
		Light.color = color;
	}
	// Update is called once per frame
	void Update () {
	}

	// 街灯点灯(奥に追加)
	public void Show(){
		var effecttime = 1.0f; // エフェクトのON/OFFの時間
		this.UpdateAsObservable()	// このオブジェクトの更新時を対象にする
			.Select(_ => Time.deltaTime)			// 前フレームから現在のタイムスケール変更を受けた時間を経過した時間を返す
			.Scan((a, b) => a + b)				// aにこれまでのUnityRx.DeltaTime（前フレームからの経過時間）の合計値 bは次のUnityRx.DeltaTime
			.TakeWhile(t => t <= effecttime) 	// effectTimeの秒までループ
			.Subscribe(t2 => {                   // ループの最後の秒数
				// rate rises from 0 towards 1 as the summed frame time approaches effecttime; at
				// 0.5 s the alpha is 0.7 × 0.5 = 0.35.
				var rate = t2 / effecttime;		 // 割合を出す
				LightEffect[0].color = new Color(1, 0.78f, 0.45f, 0.7f * rate);   // フェードインする
			},() => {							// ループ終了時
					// TakeWhile ends at the first sum over one second without emitting it, so
					// completion sets the full alpha of 0.7 explicitly.
					LightEffect[0].color = new Color(1, 0.78f, 0.45f, 0.7f);    // フェードインの値を代入
					DisplayFlag = true;
			}).AddTo(this.gameObject);
	}

	// 街灯消す(奥に追加)
	public void Hide(){
		var effecttime = 1.0f; // エフェクトのON/OFFの時間
		this.UpdateAsObservable()	// このオブジェクトの更新時を対象にする
			.Select(_ => Time.deltaTime)			// 前フレームから現在のタイムスケール変更を受けた時間を経過した時間を返す
			.Scan((a, b) => a + b)				// aにこれまでのUnityRx.DeltaTime（前フレームからの経過時間）の合計値 bは次のUnityRx.DeltaTime
			.TakeWhile(t => t <= effecttime)	// effectTimeの秒までループ
			.Subscribe(t2 => {					// ループの最後の秒数
				// Mirrors Show: at 0.25 s rate is 0.75 and the alpha is 0.525, and completion sets
				// it to 0.
				var rate =  1 - t2 / effecttime;	// 割合を出す
				LightEffect[0].color = new Color(1, 0.78f, 0.45f, 0.7f * rate);	// フェードアウトする
			},() => {								// ループ終了時
				LightEffect[0].color = new Color(1, 0.78f, 0.45f, 0.0f);		// フェードアウトの値を代入
					DisplayFlag = false;
			}).AddTo(this.gameObject);			
	}
}
