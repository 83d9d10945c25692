/*
 * Variant that reads text from its own Dictionary asset's first sheet instead of shared master
 * data. Its Awake skips the base Awake, so the font assigned on the component is not cleared
 * before SetFont replaces it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SwitchingText2ForSingle : SwitchingText
{
    [SerializeField]
    public Dictionary DictionaryBase;

    public string GetText(string key)
    {
        return DictionaryBase.sheets[0].GetValue(key);
    }

    protected override void Awake()
    {
        //Awakeでフォント情報の削除を行わない
    }

    protected override void Start()
    {
        StartCoroutine(SetFont());

        if (isInit) return; //初期化されていた場合は処理をしない

        if (UseDictionary)  //辞書を使うかどうか
        {
            this.text = GetText(Key);
        }
    }

    /// <summary>
    /// Uses the same placeholder substitution as the base, but keys always resolve through this
    /// component's dictionary.
    /// </summary>
    public override void Format(string newkey, object[] args)
    {
        string format = newkey;
        if (UseDictionary)  //辞書を使うかどうか
        {
            format = GetText(newkey);
        }

        //引数を入れる処理
        for (int i = 0; i < args.Length; i++)
        {
            format = format.Replace("{" + i.ToString() + "}", args[i].ToString());
        }
        this.text = format;

        isInit = true;
    }
}
