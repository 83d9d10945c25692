/*
 * Gathers the popup windows in one place and passes calls on to them. OK, yes/no, TapOk and close
 * calls go to the message window, and event display goes to the event window. The other two
 * windows are only held as fields here.
 */
using UnityEngine;

public class UI_PopupWindow : MonoBehaviour
{
    public UI_MessageWindow MessageWindow;
    public UI_MainMissionWindow MainMissionWindow;
    public UI_WeeklyResult WeeklyResult;
    public UI_EventWindow EventWindow;

	public void ShowOkWindow(string message, System.Action okAction = null)
    {
        MessageWindow.ShowOkWindow(message, okAction);
    }

    public void ShowYesNoWindow(string message, System.Action okAction = null )
    {
        MessageWindow.ShowYesNoWindow(message, okAction);
    }

    public void TapOk()
    {
        MessageWindow.TapOk();
    }

    public void CloseWindow()
    {
        MessageWindow.CloseWindow();
    }

    public void ShowEvent( string message )
    {
        EventWindow.ShowEvent(message);
    }

}
