/*
 * Shows the player's face sprite and cooking level on the bag button, and opens or closes the bag
 * panel on a click or the second action button. Observers started in Start keep the face and level
 * in step with game data. Both input paths go through BagEffect. BagEffect does nothing during an
 * adventure, while moving between rooms, or while any UI object is foremost.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class Button_BagView : MonoBehaviour
{
    [SerializeField]
    private Image face = null;
    [SerializeField]
    private SwitchingText cookingLv;

    // Use this for initialization
    void Start ()
    {
        // ObserveEveryValueChanged fires once at start and again whenever Hp differs from the
        // previous frame, so the face is correct from the first frame.
        this.gameObject.ObserveEveryValueChanged(_ => TestGameController.Instance.Data.Hp)
            .Subscribe(x =>
            {
                ChangeFace(x);
            }).AddTo(this.gameObject);

        this.gameObject.ObserveEveryValueChanged(_ => TestGameController.Instance.Data.CookingLv)
            .Subscribe(x =>
            {
                cookingLv.Format(Const.TestMasterTag.COOKING_LEVEL, x);
            }).AddTo(this.gameObject);
    }

    /// <summary>
    /// Three bands: above FATIGUE_NORMAL is normal, above FATIGUE_MIDDLE up to FATIGUE_NORMAL is
    /// exhaustion, and FATIGUE_MIDDLE or lower is fatigue; together they cover every int, so faceId
    /// is always set before the sprite lookup.
    /// </summary>
    private void ChangeFace(int hp)
    {
        string faceId = string.Empty;
        if (TestGameData.FATIGUE_NORMAL < hp)
        {
            faceId = "FaceNormal";
        }
        else if (TestGameData.FATIGUE_MIDDLE < hp && hp <= TestGameData.FATIGUE_NORMAL)
        {
            faceId = "FaceExhaustion";
        }
        else if (hp <= TestGameData.FATIGUE_MIDDLE)
        {
            faceId = "FaceFatigue";
        }
        face.sprite = AddMasterData.GetFaceSprite(faceId);
    }

    // Update is called once per frame
    void Update ()
    {
        ControllerAction();
    }

    /// <summary>
    /// コントローラー操作。
    /// </summary>
    private void ControllerAction()
    {
        if (InputManager.Action2Button())
        {
            BagEffect();
        }
    }

    // ***** ボタンから呼ばれる関数。

    /// <summary>
    /// かばん表示
    /// </summary>
    public void Button_Bag_OnClick()
    {
        BagEffect();
    }

    /// <summary>
    /// バッグウィンドウを表示非表示する。
    /// </summary>
    private void BagEffect()
    {
        // アドベンチャー中、もしくは移動中は効かない。
        if (AdventureManager.Instance.IsAdventure
            || (TestGameController.Instance.Data.NowRoom == RoomType.Moving)) return;
        // 初期化ページじゃなければ。
        if (UIManager.Instance.GetForemostObj() == null)
        {
            MenuFrontUI.Instance.ShowHideBag();
        }
    }
}
