/*
 * Toggles the trash box window between shown and hidden by flipping the "Active" bool on its
 * Animator. The state it switches to is mirrored in IsShow, so other code can read it without
 * touching the Animator.
 */
using UnityEngine;

/// <summary>
/// UI-ゴミ箱管理クラス
/// </summary>
public class TrashBoxManager : SingletonMonoBehaviour<TrashBoxManager> {

    [SerializeField]
    private DustBoxWindow dustBoxWindow;

    /// <summary>
    /// ゴミ箱の表示状態を管理するアニメーションを起動させます
    /// </summary>
    public void ShowHide()
    {
        Animator anime = dustBoxWindow.GetComponent<Animator>();
        // The Animator's current bool decides the direction. IsShow is only written here, so it
        // follows this method's toggles.
        if (anime.GetBool("Active")) // 表示
        {
            anime.SetBool("Active", false);
            IsShow = false;
        }
        else
        {
            anime.SetBool("Active", true);
            IsShow = true;
        }
    }

    /// <summary>
    /// ゴミ箱は表示されているか True=表示
    /// </summary>
    public bool IsShow { get; private set; }

}
