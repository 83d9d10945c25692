/*
 * Fades in the game clear text and waits for input once the text is fully visible. It then fades
 * the text out, stops the music and loads the title scene after a further pause. Input comes from
 * any button while the window is foremost, or from a mouse click routed to OnPointClick; both end
 * in ChangeScene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class GameClearWindow : MonoBehaviour
{
    [SerializeField]
    private GameObject viewTop;
    private SwitchingText text;
    private bool isEnd = false;

    //------------------------------------------------------------- プロパティ
    private bool isForeMost { get { return viewTop.activeSelf && (viewTop == UIManager.Instance.GetForemostObj()); } }

    //------------------------------------------------------------- Unity
    private void Start()
    {
        text = viewTop.GetComponentInChildren<SwitchingText>();
        // 初期化
        text.color = new Color(1f, 1f, 1f, 0f);
    }

    //------------------------------------------------------------- Public
    public void Show()
    {
        viewTop.SetActive(true);
        const float effecttime = 2;
        // Accumulates frame time, and alpha is elapsed divided by 2, so 1 second in gives 0.5.
        // TakeWhile ends the stream on the first frame past 2 seconds, and the completion handler
        // pins alpha at exactly 1, which ChangeScene requires.
        this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a, b) => a + b)
            .TakeWhile(t => t <= effecttime)
            .Subscribe(t2 =>
            {
                float alpha = t2 / effecttime;
                text.color = new Color(1, 1, 1, alpha);
            },
            () =>
            {
                text.color = new Color(1, 1, 1, 1f);
            })
            .AddTo(this.gameObject);
    }

    private void Update()
    {
        if (!isForeMost) return;
        ControllerAction();
    }

    /// <summary>
    /// コントローラー操作。
    /// </summary>
    private void ControllerAction()
    {
        if (InputManager.AnyButton())
        {
            ChangeScene();
        }
    }

    /// <summary>
    /// マウスでクリックした時タイトルへ行きます。
    /// </summary>
    public void OnPointClick(BaseEventData data)
    {
        PointerEventData pData = (PointerEventData)data;
        int pId = pData.pointerId;
        // Touch and other pointers return here; only the mouse pointer id goes on to ChangeScene.
        if (pId != (int)PointId.Mouse) return;
        ChangeScene();
    }

    /// <summary>
    /// タイトルシーンへとチェンジする。
    /// </summary>
    private void ChangeScene()
    {
        // isEnd stops repeated presses from starting a second fade, and the alpha check ignores
        // input until the fade-in has finished.
        if (isEnd) return;
        if (text.color.a < 1f) return;
        isEnd = true;
        // アニメーション.
        const float effecttime = 2;
        this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a, b) => a + b)
            .TakeWhile(t => t <= effecttime)
            .Subscribe(t2 =>
            {
                // This reverses the fade-in: at 0.5 s alpha is 0.75, and it reaches about 0 at 2
                // s.
                float alpha = 1 - (t2 / effecttime);
                text.color = new Color(1, 1, 1, alpha);
            },
            () =>
            {
                AudioManager.Instance.StopBGM();

                const float effecttime2 = 3f;
                // An empty 3 second timer whose completion loads the title scene.
                this.UpdateAsObservable()
                    .Select(_ => Time.deltaTime)
                    .Scan((a, b) => a + b)
                    .TakeWhile(t => t <= effecttime2)
                    .Subscribe(t2 =>{},
                              () => SceneManager.LoadScene("A01_Title"))
                    .AddTo(this.gameObject);
            })
            .AddTo(this.gameObject);
    }
}
