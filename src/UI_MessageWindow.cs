/*
 * Runs a shared message dialog in two layouts: an OK-only window, and a yes/no window whose
 * confirm button is disabled when no action is given. Both store the action, which TapOk runs
 * before closing. CloseWindow clears the action, so cancelling never runs it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_MessageWindow : MonoBehaviour
{
    public System.Action FinishedOkAction;

    public GameObject ViewTop;
    public Text Message;
    public Button Button_OK;
    public Button Button_OK2;
    public Button Button_Cancel;

    public void ShowOkWindow(string message, System.Action okAction = null)
    {
        Message.text = message;

        // Each show replaces any action still pending from an earlier window.
        FinishedOkAction = okAction;

        ViewTop.SetActive(true);

        Button_OK.gameObject.SetActive(true);

        Button_OK2.gameObject.SetActive(false);
        Button_Cancel.gameObject.SetActive(false);
    }

    public void ShowYesNoWindow(string message, System.Action okAction = null)
    {
        Message.text = message;

        FinishedOkAction = okAction;

        ViewTop.SetActive(true);

        Button_OK.gameObject.SetActive(false);

        Button_OK2.gameObject.SetActive(true);
        Button_OK2.interactable = okAction != null;
        Button_Cancel.gameObject.SetActive(true);
    }

    public void TapOk()
    {
        if ( FinishedOkAction != null )
        {
            FinishedOkAction();
        }

        CloseWindow();
    }

    public void CloseWindow()
    {
        FinishedOkAction = null;

        ViewTop.SetActive(false);
    }
}
