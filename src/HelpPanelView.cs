using System;
using UnityEngine;

public class HelpPanelView : MonoBehaviour
{
    private string panelName;
    private bool existsControllerPanel;

    private bool isAnimationFinish = false;

    [SerializeField]
    private ButtonContentView buttonContent;    // ボタンの押し子。

    [SerializeField]
    private SwitchingTextMesh mouseOnlyText;

    private Operation preOperation;

    public Action DestroyAction;

    //------------------------------------------------------------- PublicMethod
    public void SetParam(string panelName, bool existsControllerPanel)
    {
        this.panelName = panelName;
        this.existsControllerPanel = existsControllerPanel;
    }

    //------------------------------------------------------------- UnityMethod
    private void Start()
    {
        // The panel can be closed only after its opening animation ends.
        this.GetComponent<AnimationChecker>().FinishedAction = () =>
        {
            isAnimationFinish = true;
        };
        preOperation = OperationManager.Instance.Operation;
    }

    void Update()
    {
        // 前面にいない場合、処理を行わない。
        if (!HelpManager.Instance.IsForemost) return;
        // Tap and ControllerAction may each close the panel in the same frame; Destroy takes effect
        // at the end of the frame, so a closed panel (help ended) is not rebuilt by CheckOperation.
        Tap();
        ControllerAction();
        if (!HelpManager.Instance.IsForemost) return;
        CheckOperation();
    }

    /// <summary>
    /// マウスで押されたとき。
    /// </summary>
    private void Tap()
    {
        // マウスで押された時。
        if (Input.GetMouseButtonDown(1))
        {
            // A right click closes the panel; ControllerAction also closes it on a left click.
            Close();
        }
    }

    /// <summary>
    /// コントローラー操作。
    /// </summary>
    private void ControllerAction()
    {
        // コントローラーでおされた時。
        if (Input.GetMouseButtonDown(0) || InputManager.AnyButton())
        {
            Close();
        }
    }

    /// <summary>
    /// 操作方法が変わっていないかをチェックする。
    /// </summary>
    private void CheckOperation()
    {
        // 操作方法
        Operation ope = OperationManager.Instance.Operation;
        //nullでないことを確認してください。
        if (null != buttonContent)
            // ボタンコンテンツの表示非表示の設定。
            buttonContent.ShowHide(ope == Operation.Controller);
        if(null != mouseOnlyText)
            // マウスオンリーのテキストの表示非表示を設定。
            mouseOnlyText.gameObject.SetActive(ope == Operation.Mouse);
        //--- パネルの先頭の置き換え
        // もしプレオペレーションが限られたオペレーションと違うなら
        if (preOperation != ope && existsControllerPanel)
        {
            // A panel that has a controller version is rebuilt when the input device changes, so
            // the matching layout shows; this one is discarded.
            Destroy(this.gameObject);
            HelpManager.Instance.MakeHelpPanel(panelName, existsControllerPanel);
        }
        
        preOperation = ope;
    }

    /// <summary>
    /// 終了時のみ呼び出す関数。
    /// </summary>
    private void Close()
    {
        // Presses before the opening animation ends are ignored.
        if (!isAnimationFinish) return;
        // デリゲートにアクションが入っているならば
        if (null != DestroyAction)
            DestroyAction();
        Destroy(this.gameObject);
        // DestroyAction runs before the panel goes and before HelpManager is told the help has
        // ended.
        HelpManager.Instance.EndHelp();
    }
}
