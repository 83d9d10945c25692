/*
 * Shows the player's money, reformatted whenever the polled value changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

// お金用テキスト.
public class UI_MoneyText : MonoBehaviour {
	public Text Money = null;

	// 初期化.
	private void Start() {
		// The format pads to four digits, so 42 shows as "0042" and 12345 stays "12345".
		this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.Money).Subscribe(x => {
			// 数値取得.
			int money = SingletonMonoBehaviour<TestGameController>.Instance.Data.Money;

			// 数値をテキストに代入.
			this.Money.text = string.Format("{0:0000}", money);
		}).AddTo(this.gameObject);
	}
}
