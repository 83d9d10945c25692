/*
 * Shows the money amount after a fixed label, padded to at least four digits (for example, 42
 * becomes 0042), and updates it whenever Money changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class UI_Money : MonoBehaviour
{
    public Text Money;
    void Start()
    {
        this.gameObject.ObserveEveryValueChanged(_=> SingletonMonoBehaviour<TestGameController>.Instance.Data.Money).Subscribe(x=>
        {
            int money = SingletonMonoBehaviour<TestGameController>.Instance.Data.Money;

            Money.text = string.Format("お金：{0:0000}", money);
        }).AddTo(gameObject);
    }
}
