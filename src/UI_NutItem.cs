/*
 * Shows the count of one nut type, chosen by this object's sibling index into NutList. The count
 * is shown with at least three digits (for example, 7 shows as 007) and refreshes whenever it
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class UI_NutItem : MonoBehaviour
{
    int Index;

    Text Text;

    // Use this for initialization
    void Start()
    {
        Index = this.transform.GetSiblingIndex();

        Text = this.GetComponent<Text>();

        this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.NutList[Index]).Subscribe(x =>
        {
            Text.text = string.Format("{0:000}", SingletonMonoBehaviour<TestGameController>.Instance.Data.NutList[Index]);
        }).AddTo(gameObject);
    }
}
