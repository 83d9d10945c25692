/*
 * Sets the shown message text and changes nothing else.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_MessageBox : MonoBehaviour
{
    public Text Message;

    public void ShowMessage(string message)
    {
        this.Message.text = message;
    }
}
