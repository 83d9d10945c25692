/*
 * Shows, as three digits, the nut count at the list position matching this object's sibling index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class UI_Nut : MonoBehaviour {
	[SerializeField] private Text text = null;

	/// <summary>
	/// The Text is found at Start on this object or its children, replacing any serialized
	/// reference; 7 nuts show as "007".
	/// </summary>
	private void Start() {
		// セルのインデックス取得.
		int index = this.transform.GetSiblingIndex();

		// テキスト取得.
		this.text = this.GetComponentInChildren<Text>();
		
		this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.NutList[index]).Subscribe(x => {
			// ナッツ数取得.
			text.text = string.Format("{0:000}", SingletonMonoBehaviour<TestGameController>.Instance.Data.NutList[index]);
		}).AddTo(this.gameObject);
	}
}
