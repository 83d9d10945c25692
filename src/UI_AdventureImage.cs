/*
 * Shows one picture during an adventure script. SetImage picks a sprite by the command's image
 * type and number, sizes and places the Image to match it, and fades it in. It then waits for
 * either a click or button press or a set number of seconds, fades the image out and calls
 * onEnded. Each timer is an UpdateAsObservable stream that adds Time.deltaTime every frame and
 * completes once the sum passes its limit. The fade-out subscription is kept in hiding so the next
 * ShowImage can stop it before fading in.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;


/// <summary>
/// ADVENTURE-画像表示クラス。
/// </summary>
public class UI_AdventureImage : MonoBehaviour
{
    [SerializeField]
    private Image image;

    // The running fade-out, stopped when the next image is shown.
    private System.IDisposable hiding;

    private void Start()
    {
        // Start fully transparent so the first fade-in begins from invisible.
        image.color = new Color(1, 1, 1, 0);
    }

    /// <summary>
    /// 画像を表示します。
    /// </summary>
    /// <param name="command">ADVENTUREのスクリプトデータ</param>
    public void SetImage(CommandSetImage command, System.Action onEnded)
    {
        Sprite sprite = GetSprite(command);
        image.sprite = sprite;

        RectTransform rect = image.GetComponent<RectTransform>();
        // Sizes the image to the sprite's own pixel rect, so each picture is drawn at 1:1 whatever
        // size the previous one had.
        rect.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);

        Vector3 pos = image.transform.localPosition;
        pos.x = command.XPos;
        pos.y = command.YPos;
        image.transform.localPosition = pos;

        ShowImage();

        // A value of -1 selects the input wait. The input is only accepted while the adventure is
        // the foremost screen, and First() makes it fire once and unsubscribe.
        if(command.WaitSeconds == -1)
        {
            // タッチ待ち
            this.UpdateAsObservable().Where(_ => SingletonMonoBehaviour<AdventureManager>.Instance.IsForemost && (Input.GetMouseButtonDown(0) || InputManager.AnyButton())).First().Subscribe(_ =>
            {
                HideImage();
                onEnded();
            }).AddTo(this.gameObject);
        }
        else
        {
            // タッチ待ち以外は時間待ち

            float effecttime = command.WaitSeconds;
            // The per-frame handler is empty because only completion matters. For example, with
            // WaitSeconds 2 at 60 fps the running sum first exceeds 2.0 around the 121st frame,
            // TakeWhile completes, and the fade-out starts.
            this.UpdateAsObservable().Select(_ => Time.deltaTime).Scan((a, b) => a + b).TakeWhile(t => t <= effecttime).Subscribe(t2 =>
            {

            }, () =>
            {
                HideImage();
                onEnded();
            }).AddTo(this.gameObject);
        }

    }
    /// <summary>
    /// uGUIで使用するスプライトを取得。
    /// </summary>
    /// <param name="command">ADVENTUREのスクリプトデータ</param>
    /// <returns>スプライト</returns>
    private Sprite GetSprite(CommandSetImage command)
    {
        Sprite sprite = null;
        switch (command.ImageType)
        {
            case AdventureImage.Sweets:
                {
                    sprite = TestMasterData.GetSweetsSprite(command.ImageNumber);
                }
                break;
            case AdventureImage.Item:
                {
                    // Item sprites are fetched by list position, so the script's ID is first
                    // turned into its index in ItemMasterDataList. The other image types pass the
                    // number straight through.
                    int index = TestMasterData.ItemMasterDataList.FindIndex(x => x.ID == command.ImageNumber);
                    sprite = TestMasterData.GetItemSprite(index);
                }
                break;
            case AdventureImage.Creature:
                {
                    sprite = TestMasterData.GetCreatureSprite(command.ImageNumber);
                }
                break;
            case AdventureImage.Nut:
                {
                    sprite = AddMasterData.GetNutSprite(command.ImageNumber);
                }
                break;
            default:
                break;
        }
        return sprite;
    }

    /// <summary>
    /// 画像表示
    /// </summary>
    private void ShowImage()
    {
        // Stops a fade-out still running from the previous image. Without this, its completion
        // would set alpha to 0 and deactivate the newly shown image.
        if (hiding != null) hiding.Dispose();
        image.gameObject.SetActive(true);

        float effecttime = 0.3f;
        this.UpdateAsObservable().Select(_ => Time.deltaTime).Scan((a, b) => a + b).TakeWhile(t => t <= effecttime).Subscribe(t2 =>
        {
            // Alpha rises linearly with elapsed time, e.g. 0.15 s in gives 0.5. Completion sets
            // exactly 1, because the last frame TakeWhile lets through is usually just under 0.3
            // s.
            float alpha = t2 / effecttime;
            image.color = new Color(1, 1, 1, alpha);
        }, () =>
        {
            image.color = new Color(1, 1, 1, 1);
        }).AddTo(this.gameObject);
    }

    /// <summary>
    /// 画像非表示
    /// </summary>
    private void HideImage()
    {
        float effecttime = 0.3f;
        // Kept in hiding so ShowImage can dispose it. Alpha falls as 1 - t/0.3, and the image is
        // deactivated once the sum passes 0.3 s.
        hiding = this.UpdateAsObservable().Select(_ => Time.deltaTime).Scan((a, b) => a + b).TakeWhile(t => t <= effecttime).Subscribe(t2 =>
        {
            float alpha = 1f - t2 / effecttime;
            image.color = new Color(1, 1, 1, alpha);
        }, () =>
        {
            image.color = new Color(1, 1, 1, 0);
            image.gameObject.SetActive(false);
        }).AddTo(this.gameObject);
    }

}
