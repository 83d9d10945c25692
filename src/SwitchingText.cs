/*
 * UI Text whose content can come from the dictionary and whose font is applied once LanguageInfo
 * reports it is ready. Awake clears the font. Start launches SetFont and, unless Format has
 * already run, loads Key's text through TitleController when it exists, or otherwise through
 * AddMasterData. Format fills the {0}, {1} … placeholders. OnEnable reapplies the font if it is
 * still missing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// テキストを切り替えるクラス
/// </summary>
public class SwitchingText : Text
{
    public bool UseDictionary;  //辞書から引用するかどうか
    public string Key = string.Empty;   //辞書から引用する場合はキーを設定する。
    protected bool isInit;  //Formatにて初期化されたかどうか
    private bool isLoadFont; //フォントのロードが終わっているかどうか
    [SerializeField]
    private int fontNumber;

    protected override void Awake()
    {
        base.Awake();

        //フォントのリソースの割り当てを解除する
        font = null;
    }

    protected override void Start()
    {
        StartCoroutine(SetFont());

        // Format may run before Start, and isInit stops Start from overwriting the formatted text
        // with Key's raw text.
        if (isInit) return; //初期化されていた場合は処理をしない

        if (UseDictionary)  //辞書を使うかどうか
        {
            if (SingletonMonoBehaviour<TitleController>.Instance != null) //タイトルコントローラーが存在していたら
            {
                this.text = SingletonMonoBehaviour<TitleController>.Instance.GetText(Key);  //テキスト変更
            }
            else
            {
                this.text = AddMasterData.GetText(Key);
            }
        }
    }

    protected IEnumerator SetFont()
    {
        // Checks again at the end of each frame until the language data is ready.
        while (!LanguageInfo.Language.IsInit)
        {
            yield return new WaitForEndOfFrame();
        }

        font = LanguageInfo.Language.FontList[fontNumber];
        lineSpacing = LanguageInfo.Language.LineSpacing;
    }

    /// <summary>
    /// 辞書のテキストデータを引っ張って、引数の情報を埋めてテキスト化する。
    /// </summary>
    /// <param name="newkey">Key</param>
    /// <param name="args">引数</param>
    public virtual void Format(string newkey, params object[] args)
    {
        string format = newkey;
        if (UseDictionary)  //辞書を使うかどうか
        {
            if (SingletonMonoBehaviour<TitleController>.Instance != null) //タイトルコントローラーが存在していたら
            {
                format = SingletonMonoBehaviour<TitleController>.Instance.GetText(newkey);  //テキスト変更
            }
            else
            {
                format = AddMasterData.GetText(newkey);
            }
        }

        //引数を入れる処理
        for (int i = 0; i < args.Length; i++)
        {
            // Example: "{0} of {1}" with args 3 and "x" becomes "3 of x". A token without a
            // matching arg stays as written, and a null arg throws on ToString.
            format = format.Replace("{" + i.ToString() + "}", args[i].ToString());
        }
        this.text = format;

        isInit = true;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Covers re-enabling after the language data is ready while the font is still unset.
        if (font == null && LanguageInfo.Language.IsInit)
        {
            font = LanguageInfo.Language.FontList[fontNumber];
            lineSpacing = LanguageInfo.Language.LineSpacing;
        }
    }
}
