/*
 * Shows the cooking level on this object's Text as a fixed label plus a two-digit number,
 * rewritten whenever the level in game data changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class UI_CookingLevel : MonoBehaviour
{
    Text Text;

    void Start()
    {
        Text = this.GetComponent<Text>();

        this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.CookingLv).Subscribe(x =>
        {
            Text.text = string.Format("調理Lv：{0:00}", SingletonMonoBehaviour<TestGameController>.Instance.Data.CookingLv);
        }).AddTo(gameObject);
    }
}
