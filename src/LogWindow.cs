/*
 * Hides the log window's view at start, so it stays invisible until shown.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ログウィンドウを制御します。
/// </summary>
public class LogWindow : MonoBehaviour
{
    [SerializeField]
    private GameObject viewTop;

    private void Start()
    {

        // 初期時は見えない。
        viewTop.SetActive(false);
    }
}
