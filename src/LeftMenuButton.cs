/*
 * Each tap opens or closes the left menu panel and swaps two icons, showing Image0 when the menu
 * is being closed and Image1 when it is being opened.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeftMenuButton : MonoBehaviour
{
    public GameObject LeftMenuBack;
    public Image Image0;
    public Image Image1;
    public void Tap()
    {
        if (LeftMenuBack.gameObject.activeSelf)
        {
            Image0.gameObject.SetActive(true);
            Image1.gameObject.SetActive(false);
        }
        else
        {
            Image0.gameObject.SetActive(false);
            Image1.gameObject.SetActive(true);
        }

        LeftMenuBack.SetActive(!LeftMenuBack.activeSelf);
    }
}
