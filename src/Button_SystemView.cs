/*
 * Opens or closes the save/load screen from the start button or a click, ignoring requests during
 * an adventure, while moving between rooms, or whenever a UI object is foremost.
 */
using UnityEngine;

public class Button_SystemView : MonoBehaviour
{
    private void Update()
    {
        ControllerAction();
    }

    private void ControllerAction()
    {
        if (InputManager.StartButton())
        {
            SystemEffect();
        }
    }

    // ***** ボタンから呼ばれる関数。

    /// <summary>
    /// 「システム」
    /// </summary>
    public void Button_System_OnClick()
    {
        SystemEffect();
    }

    private void SystemEffect()
    {
        // アドベンチャー中、もしくは移動中は効かない。
        if (AdventureManager.Instance.IsAdventure
            || (TestGameController.Instance.Data.NowRoom == RoomType.Moving)) return;

        // シーンがファイルセーブシーンじゃなかった場合。
        GameObject obj = UIManager.Instance.GetForemostObj();
        // A non-null foremost object means another window is in front, so the toggle is skipped.
        if (null == obj)
        { // 初期化ページじゃなければ。
            SaveLoadManager.Instance.ShowHide();
        }
    }
}
