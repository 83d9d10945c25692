/*
 * Chooses the dust box text by input method, appending "_Controller" to the key when a controller
 * is in use; the label refreshes whenever the operation mode changes.
 */
using UnityEngine;
using UniRx;

public class DustBoxWindow : MonoBehaviour
{
    [SerializeField]
    private SwitchingText dustText;

    void Start()
    {
        this.gameObject.ObserveEveryValueChanged(_ => OperationManager.Instance.Operation)
            .Subscribe(x => CheckOperation(x))
            .AddTo(this.gameObject);
    }

    private void CheckOperation(Operation operation)
    {
        string tag = "DUST_TEXT";
        // 操作タグ
        if (operation == Operation.Controller)
        {
            tag += "_Controller";
        }
        dustText.Format(tag, string.Empty);
    }
}
