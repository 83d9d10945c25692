/*
 * Shows the shop rating, rewritten whenever the polled value changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

// ショップ評価用テキスト.
public class UI_ShopValueText : MonoBehaviour {
	public Text ShopValue = null;

	// 初期化.
	private void Start() {
		// The value is padded to four digits, so 7 becomes "0007"; longer values print in full.
		this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.ShopValue).Subscribe(x => {
			// 数値取得.
			int num = SingletonMonoBehaviour<TestGameController>.Instance.Data.ShopValue;

			// 数値をテキストに代入.
			this.ShopValue.text = string.Format("{0:0000}", num);
		}).AddTo(this.gameObject);
	}
}
