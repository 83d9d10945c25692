/*
 * Holds the master-data assets and exposes static lookups over them: text dictionary, adventure
 * and tutorial start commands, event flags, UI reset positions, and several sprite tables. Every
 * static member first fetches this object from the TestGameController singleton and then asks the
 * matching asset for the value, so that singleton and its AddMasterData must exist before any
 * call. Most lookups pass their argument straight through. GetUIPosition instead composes a
 * numeric id, the nut and cookware getters add an offset and the "item_" prefix, and the search
 * getter formats a two-digit suffix.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AddMasterData
{
    //辞書データ
    [SerializeField]
    public Dictionary DictionaryBase;
    //アドベンチャー開始データ
    [SerializeField]
    public AdventureMasterData AdventureMasterDataBase;
    //チュートリアル開始データ
    [SerializeField]
    public AdventureMasterData TutorialMasterDataBase;
    //イベントフラグ登録データ
    [SerializeField]
    public EventMasterData EventMasterDataBase;
    //UIがリセットされたときの初期位置
    [SerializeField]
    public UIPositionMasterData UIPositionMasterDataBase;
    //木の実の画像
    [SerializeField]
    public SpriteTable SpriteTableBaseForNut;
    //調理器具の画像
    [SerializeField]
    public SpriteTable SpriteTableBaseForCookware;
    //クリエイトカラーの表情
    [SerializeField]
    public SpriteTable SpriteTableBaseForFace;
    //コントローラー画像
    [SerializeField]
    public SpriteTable SpriteTableBaseForController;
    //調べられる画像
    [SerializeField]
    public SpriteTable SpriteTableBaseForSearch;
    //マンガ用の表情
    [SerializeField]
    public SpriteTable SpriteTableBaseForEmotion;
    //窓用の画像
    [SerializeField]
    public SpriteTable SpriteTableBaseForWindow;
    //キーボードorコントローラーで表示を切り替える
    [SerializeField]
    public SpriteTable SpriteTableBaseForOperation;

    //データを引っ張ってくる
    /// <summary>
    /// テキストのデータを引っ張ってくる
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static string GetText(string key)
    {
        // Text is read from the first sheet of the dictionary only, and the key is used unchanged.
        AddMasterData masterData = SingletonMonoBehaviour<TestGameController>.Instance.AddMasterData;
        return masterData.DictionaryBase.sheets[0].GetValue(key);
    }

    /// <summary>
    /// アドベンチャー開始位置のデータを引っ張ってくる
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static List<AdventureCommand> GetAdventureData(int id)
    {
        AddMasterData masterData = SingletonMonoBehaviour<TestGameController>.Instance.AddMasterData;
        // Adventure data goes through GetParam, while the tutorial lookup below calls
        // GetTutorialParam on an asset of the same AdventureMasterData type.
        return masterData.AdventureMasterDataBase.GetParam(id);
    }

    /// <summary>
    /// チュートリアル開始位置のデータを引っ張ってくる
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static List<AdventureCommand> GetTutorialData(int id)
    {
        AddMasterData masterData = SingletonMonoBehaviour<TestGameController>.Instance.AddMasterData;
        return masterData.TutorialMasterDataBase.GetTutorialParam(id);
    }

    /// <summary>
    /// イベントフラグ
    /// </summary>
    public static List<EventMasterData.Param> EventMasterDataList
    {
        get
        {
            AddMasterData masterData = SingletonMonoBehaviour<TestGameController>.Instance.AddMasterData;
            // Exposes the row list of the first event sheet, so callers see only sheet 0.
            return masterData.EventMasterDataBase.sheets[0].list;
        }
    }

    public static EventMasterData.Param GetEventMasterDataParam(int id)
    {
        AddMasterData masterData = SingletonMonoBehaviour<TestGameController>.Instance.AddMasterData;
        // Single-row lookup by id, delegated to the event asset's own GetParam.
        return masterData.EventMasterDataBase.GetParam(id);
    }

    /// <summary>
    /// UIの初期位置を引っ張ってくる
    /// </summary>
    /// <param name="roomNumber"></param>
    /// <param name="uiNumber"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static float GetUIPosition(int roomNumber, int uiNumber, int index)
    {
        // Packs three numbers into one id. For example, room 2, UI 3 and index 4 give 700000 +
        // 20000 + 300 + 4 = 720304. The parts stay in separate digits only while index and
        // uiNumber are below 100.
        int id = 700000 + (roomNumber * 10000) + (uiNumber * 100) + index;
        AddMasterData masterData = SingletonMonoBehaviour<TestGameController>.Instance.AddMasterData;
        // The packed id is looked up in the first sheet of the position data.
        return masterData.UIPositionMasterDataBase.sheets[0].GetValue(id);
    }

    /// <summary>
    /// 木の実の画像取得
    /// </summary>
    /// <param name="index">5桁目の番号</param>
    /// <returns></returns>
    public static Sprite GetNutSprite(int index)
    {
        // The index is added to a fixed base and the sum names the sprite. Index 0 gives
        // "item_100039" and index 3 gives "item_100042".
        int no = 100039 + index;
        AddMasterData masterData = SingletonMonoBehaviour<TestGameController>.Instance.AddMasterData;
        return masterData.SpriteTableBaseForNut.GetSprite("item_" + no);
    }

    /// <summary>
    /// 調理器具の画像取得
    /// </summary>
    /// <param name="index">5桁目の番号</param>
    /// <returns></returns>
    public static Sprite GetCookwareSprite(int index)
    {
        // Same scheme with a different base: index 2 gives "item_100053".
        int no = 100051 + index;
        AddMasterData masterData = SingletonMonoBehaviour<TestGameController>.Instance.AddMasterData;
        return masterData.SpriteTableBaseForCookware.GetSprite("item_" + no);
    }

    /// <summary>
    /// クリエイトカラーの表情の画像取得
    /// </summary>
    /// <returns></returns>
    public static Sprite GetFaceSprite(string fileName)
    {
        AddMasterData masterData = SingletonMonoBehaviour<TestGameController>.Instance.AddMasterData;
        // The face, controller, emotion, window and operation getters all pass fileName unchanged
        // to their own table.
        return masterData.SpriteTableBaseForFace.GetSprite(fileName);
    }

    /// <summary>
    /// コントローラー画像
    /// </summary>
    /// <returns></returns>
    public static Sprite GetControllerSprite(string fileName)
    {
        AddMasterData masterData = SingletonMonoBehaviour<TestGameController>.Instance.AddMasterData;
        return masterData.SpriteTableBaseForController.GetSprite(fileName);
    }

    /// <summary>
    /// 調べられる画像取得
    /// </summary>
    /// <returns></returns>
    public static Sprite GetSearchSprite(int index)
    {
        AddMasterData masterData = SingletonMonoBehaviour<TestGameController>.Instance.AddMasterData;
        // "00" pads the number to at least two digits: 5 gives "SearchSpot05", while 123 gives
        // "SearchSpot123".
        return masterData.SpriteTableBaseForSearch.GetSprite(("SearchSpot" + index.ToString("00")));
    }

    /// <summary>
    /// 表情画像
    /// </summary>
    /// <returns></returns>
    public static Sprite GetEmotionSprite(string fileName)
    {
        AddMasterData masterData = SingletonMonoBehaviour<TestGameController>.Instance.AddMasterData;
        return masterData.SpriteTableBaseForEmotion.GetSprite(fileName);
    }

    /// <summary>
    /// 窓画像
    /// </summary>
    /// <returns></returns>
    public static Sprite GetWindowSprite(string fileName)
    {
        AddMasterData masterData = SingletonMonoBehaviour<TestGameController>.Instance.AddMasterData;
        return masterData.SpriteTableBaseForWindow.GetSprite(fileName);
    }

    /// <summary>
    /// キーボードorコントローラーで表示を切り替える
    /// </summary>
    /// <returns></returns>
    public static Sprite GetOperationSprite(string fileName)
    {
        AddMasterData masterData = SingletonMonoBehaviour<TestGameController>.Instance.AddMasterData;
        return masterData.SpriteTableBaseForOperation.GetSprite(fileName);
    }
}
