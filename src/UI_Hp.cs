/*
 * Shows the Hp value on this object's Text after a fixed label, rewriting it whenever Hp in game
 * data changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class UI_Hp : MonoBehaviour
{
    Text Text;

    void Start()
    {
        Text = this.GetComponent<Text>();

        this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.Hp).Subscribe(x =>
        {
            Text.text = "体力：" + SingletonMonoBehaviour<TestGameController>.Instance.Data.Hp;
        }).AddTo(gameObject);
    }
}
