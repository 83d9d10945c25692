/*
 * Keeps a TextMesh showing dictionary text that switches between two keys according to the active
 * input device. Awake destroys all child objects. Start waits until the language data is ready,
 * then applies the first font and its material, sets the text and enables any outline child.
 * Update refreshes the text every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class SwitchingTextMesh : MonoBehaviour
{
    [SerializeField]
    private string key;
    [SerializeField]
    private string KeyController;

    private TextMesh textMesh;

    private void Awake()
    {
        TextMesh textMesh = GetComponent<TextMesh>();
        foreach (Transform item in textMesh.transform)
        {
            Destroy(item.gameObject);
        }
    }

    void Start()
    {
        textMesh = GetComponent<TextMesh>();

        //フォント情報が初期化されたかどうかをチェック
        this.UpdateAsObservable()
            .Where(_ => LanguageInfo.Language.IsInit)
            .Take(1)
            .Subscribe(_ =>
            {
                // The first font in the list is always used, together with its own material for
                // the renderer.
                textMesh.font = LanguageInfo.Language.FontList[0];
                MeshRenderer renderer = GetComponent<MeshRenderer>();
                renderer.material = LanguageInfo.Language.FontList[0].material;

                //キーボードかコントローラーか確認して文字列置き換え
                CheckOperation();

                //アウトラインを有効化
                OutlineText outline = textMesh.GetComponentInChildren<OutlineText>();
                if (outline != null)
                {
                    outline.enabled = true;
                }
            }).AddTo(gameObject);
    }

    void Update()
    {
        CheckOperation();
    }

    private void CheckOperation()
    {
        // With both keys empty, the text is left as it is. With only key set, the text is fixed.
        if (key == string.Empty && KeyController == string.Empty) return;

        if (key != string.Empty && KeyController == string.Empty)
        {
            textMesh.text = AddMasterData.GetText(key);
            return;
        }

        Operation operation = SingletonMonoBehaviour<OperationManager>.Instance.Operation;
        // Mouse shows key's text, and any other operation mode shows KeyController's.
        textMesh.text = AddMasterData.GetText(operation == Operation.Mouse ? key : KeyController);
    }
}
