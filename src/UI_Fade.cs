/*
 * Plays screen fades driven by the FadeManager's Mode. Each change of Mode sets the starting
 * colour on both the world sprite and the UI image, then tweens alpha with iTween, which calls
 * AlphaChange on every update. When a tween ends, Mode is written back to NowFade after a fade in
 * or to None after a fade out. Those two values match no case in ChangeFadeMode, so the write-back
 * starts no new fade.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class UI_Fade : MonoBehaviour {
	// フェード用スプライト.
	[SerializeField] private Image image = null;
	[SerializeField] private SpriteRenderer sprite = null;

	// 初期化.
	private void Start() {
		gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<FadeManager>.Instance.Mode).Subscribe(x => {
			this.ChangeFadeMode(x);
		}).AddTo(this.gameObject);
	}

	// フェードのモードを変更.
	private void ChangeFadeMode(FadeMode mode) {
		// フェードモードごとに処理を分ける.
		switch (mode) {
			// The "In" modes raise alpha from 0, to 1 for black and white and only to 0.5 for the
			// half variant; the "Out" modes start at that alpha and fall to 0.
			case FadeMode.FadeIn:
				this.sprite.color = new Color(0f, 0f, 0f, 0f);
				this.image.color = new Color(0f, 0f, 0f, 0f);
				this.Fade(0f, 1f, FadeMode.FadeIn);
				break;

			case FadeMode.FadeInWhite:
				this.sprite.color = new Color(1f, 1f, 1f, 0f);
				this.image.color = new Color(1f, 1f, 1f, 0f);
				this.Fade(0f, 1f, FadeMode.FadeInWhite);
				break;

			case FadeMode.FadeInHalf:
				this.sprite.color = new Color(0f, 0f, 0f, 0f);
				this.image.color = new Color(0f, 0f, 0f, 0f);
				this.Fade(0f, 0.5f, FadeMode.FadeInHalf);
				break;

			case FadeMode.FadeOut:
				this.sprite.color = new Color(0f, 0f, 0f, 1f);
				this.image.color = new Color(0f, 0f, 0f, 1f);
				this.Fade(1f, 0f, FadeMode.FadeOut);
				break;
			
			case FadeMode.FadeOutWhite:
				this.sprite.color = new Color(1f, 1f, 1f, 1f);
				this.image.color = new Color(1f, 1f, 1f, 1f);
				this.Fade(1f, 0f, FadeMode.FadeOutWhite);
				break;

			case FadeMode.FadeOutHalf:
				this.sprite.color = new Color(0f, 0f, 0f, 0.5f);
				this.image.color = new Color(0f, 0f, 0f, 0.5f);
				this.Fade(0.5f, 0f, FadeMode.FadeOutHalf);
				break;
		}
	}

	// フェード.
	private void Fade(float from, float to, FadeMode mode) {
		// ui用スプライトは視線に常に設定する必要があるので.
		this.sprite.gameObject.SetActive(true);
		// Only the sprite is visible during the tween; the image stays off until a black or half
		// fade in finishes.
		this.image.gameObject.SetActive(false);

		// フェードタイム.
		float fadeTime = SingletonMonoBehaviour<FadeManager>.Instance.FadeTime;

		// 数値変化による変化を実行.
		iTween.ValueTo(this.gameObject, iTween.Hash("from", from, "to", to, "time", fadeTime, "onupdate", "AlphaChange", "oncomplete", (Action<object>)((object newVal) => {
			// フェードモードのモードごとに処理を分ける.
			switch (mode) {
				case FadeMode.FadeIn:
				case FadeMode.FadeInHalf:
					SingletonMonoBehaviour<FadeManager>.Instance.Mode = FadeMode.NowFade;

					// フェードの前は3dのスプライトを使用するのでフェードが終わったらuiのスプライトを使用する必要がある.
					this.sprite.gameObject.SetActive(false);
					this.image.gameObject.SetActive(true);
					break;

				// A white fade in ends with the sprite still showing and the image still hidden.
				case FadeMode.FadeInWhite:
					SingletonMonoBehaviour<FadeManager>.Instance.Mode = FadeMode.NowFade;
					break;

				case FadeMode.FadeOut:
				case FadeMode.FadeOutWhite:
				case FadeMode.FadeOutHalf:
					SingletonMonoBehaviour<FadeManager>.Instance.Mode = FadeMode.None;
					break;
			}
		}), "oncompletetarget", this.gameObject));
	}

	// フェードのアルファ値変更.
	public void AlphaChange(float value) {
		// 3dのスプライトのアルファを変更.
		Color col = sprite.color;
		// Only alpha comes from the tween, so the colour set in ChangeFadeMode is kept, and the
		// image copies the sprite so the two always match.
		this.sprite.color = new Color(col.r, col.g, col.b, value);
		
		// uiのスプライトのアルファを変更.
		this.image.color = this.sprite.color;
	}
}
