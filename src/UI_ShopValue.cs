/*
 * Shows the shop rating, rewritten whenever Data.ShopValue changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class UI_ShopValue : MonoBehaviour
{
    public Text ShopValue;

    private void Start()
    {
        gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.ShopValue)
            .Subscribe(delegate (int x)
            {
                int num = SingletonMonoBehaviour<TestGameController>.Instance.Data.ShopValue;
                // The format pads to four digits, e.g. 42 shows 0042.
                ShopValue.text = string.Format("評価値：{0:0000}", num);
            }).AddTo(gameObject);
    }
}
