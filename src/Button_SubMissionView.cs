/*
 * Shows an event mark on the sub-mission button while any guest still carries an event, and
 * toggles the sub-mission panel on a click or the first action button. Update re-evaluates the
 * mark every frame before it handles input. Mission and guest counts are kept from frame to frame,
 * but the value finally shown comes from scanning the guest list.
 */
using UnityEngine;
using UnityEngine.UI;

public class Button_SubMissionView : MonoBehaviour
{
    [SerializeField]
    private Image eventMark;
    // 前回ミッションカウント
    private int preMissionCount;
    // 前回ゲストカウント
    private int preGuestCount;
    // イベントマークが出ているか
    private bool isEventMarkShow;
	
	// Update is called once per frame
	void Update ()
    {
        CheckEventMark();
        ControllerAction();
	}

    private void CheckEventMark()
    {
        // A count increase raises the mark, but the last assignment overwrites the flag at once, so
        // only IsRemainingEvent decides what is shown.
        if (preMissionCount < TestGameController.Instance.Data.MissionList.Count)
        {
            isEventMarkShow = true;
        }
        preMissionCount = TestGameController.Instance.Data.MissionList.Count;

        if (preGuestCount < TestGameController.Instance.Data.GuestList.Count)
        {
            isEventMarkShow = true;
        }
        preGuestCount = TestGameController.Instance.Data.GuestList.Count;

        isEventMarkShow = IsRemainingEvent();
        eventMark.gameObject.SetActive(isEventMarkShow);
    }
    
    /// <summary>
    /// このゲームから発生しうるイベントはまだ残っているか。
    /// </summary>
    /// <returns></returns>
    private bool IsRemainingEvent()
    {
        // Returns true at the first guest whose EventID differs from MissionType.None; an empty
        // guest list gives false, which hides the mark.
        bool returnValue = false;

        TestGameData td = TestGameController.Instance.Data;
        foreach (CreatureData d in td.GuestList)
        {
            if (d.EventID != (int)MissionType.None)
            {
                returnValue = true;
                break;
            }
        }
        return returnValue;
    }
    
    private void ControllerAction()
    {
        if (InputManager.Action1Button())
        {
            SubMissionEffect();
        }
    }

    // ***** ボタンから呼ばれる関数。

    /// <summary>
    /// 小ミッション
    /// </summary>
    public void Button_SubMission_OnClick()
    {
        SubMissionEffect();
    }

    /// <summary>
    /// Uses the same guards as the other menu buttons: it is ignored during an adventure or while
    /// moving, and acts only when no UI object is foremost.
    /// </summary>
    private void SubMissionEffect()
    {
        // アドベンチャー中、もしくは移動中は効かない。
        if (AdventureManager.Instance.IsAdventure
            || (TestGameController.Instance.Data.NowRoom == RoomType.Moving)) return;
        // 初期化ページじゃなければ。
        if (UIManager.Instance.GetForemostObj() == null)
        {
            // CheckEventMark recomputes this flag on the next frame, so the mark's visibility
            // still follows IsRemainingEvent.
            isEventMarkShow = false;
            MenuFrontUI.Instance.ShowHideSubMission();
        }
    }

    
}
