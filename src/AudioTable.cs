/*
 * Looks up inspector-assigned AudioClips by asset name, building the name cache on the first
 * GetAudio call; an unknown name returns null.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "MyGame/Create AudioTable", fileName = "AudioTable")]
public class AudioTable : ScriptableObject
{
    // ★インスペクタでアサインするAudioClipを格納するリスト
    public List<AudioClip> AudioList = new List<AudioClip>();

    // ★辞書データ
    [SerializeField]
    public Dictionary<string, AudioClip> Dictionary = new Dictionary<string, AudioClip>();

    // ★音源を返す処理（ファイル名を登録キーにしている）
    public AudioClip GetAudio(string filename)
    {
        // ★辞書に登録されていなければ、初回登録
        if (Dictionary.Count == 0)
        {
            // The cache is filled only while it is empty; two clips sharing a name make Add throw.
            foreach (var s in AudioList)
            {
                Dictionary.Add(s.name, s);
            }
        }

        if (Dictionary.ContainsKey(filename))
        {
            return Dictionary[filename];
        }
        return null;
    }
}
