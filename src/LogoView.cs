/*
 * In Awake, shows or hides the logo image according to the current language's IsShowLogo flag.
 */
using UnityEngine;
using BKSystem.IO;
using UnityEngine.UI;

/// <summary>
/// Logo関連を取り扱うクラス
/// </summary>
public class LogoView : MonoBehaviour
{
    [SerializeField]
    private Image logoPnlyJP = null;

    void Awake()
    {
        logoPnlyJP.gameObject.SetActive(LanguageInfo.Language.IsShowLogo);
    }
}
