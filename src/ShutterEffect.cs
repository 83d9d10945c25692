/*
 * Plays the shutter sound effect at pitch 1 through the AudioManager, from a public method that
 * other components can call.
 */
using UnityEngine;

public class ShutterEffect : MonoBehaviour
{
    /// <summary>
    /// スクリーンショットのSEをアクションで使用できるようにするためのメソッド
    /// </summary>
    public void PlaySe()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(AudioManager.SE_SHUTTER, 0f, 1f);
    }
}
