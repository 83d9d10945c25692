/*
 * Loads the title scene as soon as this object starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleJumper : MonoBehaviour
{
    private void Start()
    {
        SceneManager.LoadScene("A01_Title");
    }
}
