/*
 * Plays a camera shutter effect. With an Animator assigned it only fires the "Trigger" parameter;
 * otherwise two SingleTask steps fade the shutter image to black over 0.25 seconds and back to
 * clear over 0.15 seconds, each reporting its end through ended.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class CameraEffectManager: SingletonMonoBehaviour<CameraEffectManager> {
	[SerializeField] Image shutterImage;
	[SerializeField] Image captureImage;

	[SerializeField] Animator Animator;

	//ゲーム開始時の表示の初期化
	void Start()
	{
		shutterImage.color = new Color(1f,1f,1f, 0f);
		captureImage.color = new Color(1f,1f,1f, 0f);

	}

	//シャッターを切る
	public void CaptureEffect() {

		if(Animator!=null) {
			Animator.SetTrigger("Trigger");
			return;
		}

		SingleTask start = new SingleTask();
		{
			Action<Action> runner = (onEnded) => {
				ShutterEffect(onEnded);
			};
			start.Add(runner);
		}
		start.Play(null);
	}

	//シャッター速度0.15
	private void ShutterEffect(Action onEnded) {
		SingleTask start = new SingleTask();
		{
			Action<Action> closeShutter = (ended) => {
				//シャッターが閉じていく処理
				float effecttime = 1 * 0.25f;
				this.UpdateAsObservable()
					.Select(_ => Time.deltaTime)
					.Scan((a,b) => (a+b))
					.TakeWhile(t => t <= effecttime)
					.Subscribe(t2 => {
						// The stream stops before the sum passes 0.25, so the last alpha stays
						// just below full black.
						var alpha = t2 / effecttime;
						shutterImage.color = new Color(0f,0f,0f, alpha);
					}, () => {
						//ブラックアウト
						ended();
					})
					.AddTo(gameObject);
			};
			start.Add(closeShutter);
		}
		{
			Action<Action> openShutter = (ended) => {
				//シャッターが開いていく処理
				float effecttime = 1 * 0.15f;
					this.UpdateAsObservable()
						.Select(_ => Time.deltaTime)
						.Scan((a,b) => (a+b))
						.TakeWhile(t => t <= effecttime)
						.Subscribe(t2 => {
							var alpha = 1 - t2 / effecttime;
							shutterImage.color = new Color(0f,0f,0f, alpha);
						}, () => {
							// Forced to zero because the last frame's alpha stays slightly above
							// it.
							shutterImage.color = new Color(0f,0f,0f,0);	
							ended();
						})
						.AddTo(gameObject);
						
			};
			start.Add(openShutter);
		}
		start.Play(() => {
			onEnded();
		});
	}
}
