/*
 * Shows an event message by setting the text and activating the view root; hiding just deactivates
 * the root.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_EventWindow : MonoBehaviour
{
    [SerializeField]
    private GameObject ViewTop;
    [SerializeField]
    private Text Text;
    [SerializeField]
    private Text Bonus;

	public void ShowEvent( string message )
    {
        Text.text = message;

        ViewTop.SetActive(true);
    }

    public void HideEvent()
    {
        ViewTop.SetActive(false);
    }
}
