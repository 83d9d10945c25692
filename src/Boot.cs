/*
 * Boot scene: sets the language only if AchievementManager is initialized, then loads the title
 * scene once more than one second of frame time has passed.
 */
using UnityEngine;

/// <summary>
/// ブート処理を行うクラス
/// </summary>
public class Boot : MonoBehaviour
{
    private float passedtime;

    void Start()
    {
        if (!AchievementManager.Initialized)
        {
            // Steam接続されてないんじゃい！
            return;
        }
        LanguageInfo.SetLanguage();
    }

    void Update(){
        // The timer runs even when Start returned early.
        passedtime += Time.deltaTime;
        if (passedtime > 1.0f)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("A01_Title");
        }
    }
}
