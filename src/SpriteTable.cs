/*
 * Looks up inspector-assigned Sprites by asset name, building the name cache on the first
 * GetSprite call; an unknown name returns null.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "MyGame/Create SpriteTable2", fileName = "SpriteTable2")]
public class SpriteTable : ScriptableObject
{
    // ★インスペクタでアサインするSpriteを格納するリスト
    public List<Sprite> SpriteList = new List<Sprite>();

    // ★辞書データ
    [SerializeField]
    public Dictionary<string, Sprite> Dictionary = new Dictionary<string, Sprite>();

    // ★スプライトを返す処理（ファイル名を登録キーにしている）
    public Sprite GetSprite(string filename)
    {
        // ★辞書に登録されていなければ、初回登録
        if (Dictionary.Count == 0)
        {
            // The cache is filled only while it is empty; two sprites sharing a name make Add
            // throw.
            foreach (var s in SpriteList)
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
