/*
 * Owns the TestGameData that the other managers read through the singleton. Awake either builds a
 * new game or adopts the save chosen through TitleController.LoadIndex, restoring the random
 * state. Start runs the managers' loading steps through a SingleTask; when that reports
 * completion, it hides the loading window and turns IsLoading off and IsInit on. Saves are JSON
 * strings in PlayerPrefs under one key per slot, and SplitSaveData moves an older all-in-one save
 * into that layout.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// メインシーンのゲームデータ、マスターデータ、セーブとロードを管理するクラス
/// Each save slot is one PlayerPrefs string holding the JSON of TestGameData; the slot number is
/// the index in the key.
/// </summary>
public class TestGameController : SingletonMonoBehaviour<TestGameController>
{
    /// <summary>
    /// スロットごとのキーは SAVE_KEY + スロット番号。SAVE_KEY だけのキーは旧形式 (全スロットをまとめた AllGameData)
    /// </summary>
    public const string SAVE_KEY = "SaveData";

    public TestGameData Data = new TestGameData();

    [SerializeField]
    public TestMasterData MasterData;

    [SerializeField]
    public AddMasterData AddMasterData;

    [SerializeField]
    public UI_PopupWindow PopupWindow;

    public Platform Platform = Platform.PC;

    public bool NoVoice;

    /// <summary>
    /// セーブデータを反映している間は true (データの変化を監視する側はこの間の変化を無視する)
    /// </summary>
    public bool IsLoading { get; private set; }

    /// <summary>
    /// メインシーンの立ち上げが終わったら true
    /// </summary>
    public bool IsInit { get; private set; }

    /// <summary>
    /// TitleController.LoadIndex が -999 (タイトルからの新規) や -1 (シーンを直接開始) なら新規ゲーム、
    /// スロット番号ならそのセーブデータを反映する。
    /// </summary>
    void Awake()
    {
        // A slot whose key is missing or empty also gives null, so the game starts new and Start
        // runs the tutorial.
        TestGameData saved = TitleController.LoadIndex >= 0 ? LoadData<TestGameData>(TitleController.LoadIndex) : null;
        if (saved == null)
        {
            NewGame();
            return;
        }

        IsLoading = true;
        Data = saved;
        // Restoring the saved generator state makes later Random calls, such as the nut rolls,
        // continue the sequence current at save time.
        UnityEngine.Random.state = Data.RandomState;
    }

    void Start()
    {
        // 新規ゲームなら最初のフレームでチュートリアルを始める (各 Start が済んだ後)
        if (!IsLoading)
        {
            // First completes after the first Update, and AddTo drops the subscription if this
            // object is destroyed before then.
            this.UpdateAsObservable().First().Subscribe(_ => SingletonMonoBehaviour<AdventureManager>.Instance.StartTutorial()).AddTo(gameObject);
        }

        SingleTask task = new SingleTask();
        task.Add(ended => SingletonMonoBehaviour<UIManager>.Instance.LoadUI(ended));
        task.Add(ended => SingletonMonoBehaviour<RoomManager>.Instance.LoadAllRoom(ended));
        task.Add(ended => SingletonMonoBehaviour<CharacterManager>.Instance.LoadCharacter(ended));
        if (IsLoading)
        {
            task.Add(ended => SingletonMonoBehaviour<Wrap_GuestManager>.Instance.CacheAllCreature(ended));
            task.Add(ended =>
            {
                SingletonMonoBehaviour<Wrap_GuestManager>.Instance.LoadCreature();
                SingletonMonoBehaviour<LogManager>.Instance.LoadLog();
                ended();
            });
        }
        task.Play(() =>
        {
            LoadingWindowView.Hide();
            IsLoading = false;
            IsInit = true;
        });
    }

    /// <summary>
    /// 新規ゲームのデータ: ルールが添字で読むリストの大きさを揃え、最初の週のメインミッションを設定する
    /// </summary>
    void NewGame()
    {
        Data = new TestGameData();
        // Fill only pads: an empty list with count 10 gets ten zeros, and a longer list is left
        // alone. SearchLevelList and SearchSpotList take the master spot count because
        // SearchManager indexes them by spot.
        Fill(Data.NutList, 10, 0);
        Fill(Data.RaceDataList, 6, 0);
        Fill(Data.SearchLevelList, TestMasterData.SearchMasterDataList.Count, 0f);
        Fill(Data.SearchSpotList, TestMasterData.SearchMasterDataList.Count, 0);
        Fill(Data.CookCountList, TestMasterData.CookingMasterDataList.Count, 0);
        Fill(Data.HelpList, 5, 0);
        Data.WeeklyDataList.Add(new WeeklyData(TestMasterData.MainMissionMasterDataList[0]));
    }

    static void Fill<T>(List<T> list, int count, T value)
    {
        while (list.Count < count)
        {
            list.Add(value);
        }
    }

    public void ShowMessage(string message)
    {
        PopupWindow.ShowOkWindow(message);
    }

    public void ShowYesNo(string message, Action okAction)
    {
        PopupWindow.ShowYesNoWindow(message, okAction);
    }

    /// <summary>
    /// 体力が尽きていたら倒れる: 一日が過ぎて体力が戻る
    /// </summary>
    public void CheckHp()
    {
        // Also true when a search cost has pushed HP below zero, since SearchManager passes AddHp
        // a negative value.
        if (Data.Hp <= 0)
        {
            Data.AddTime(1440);
            Data.AddHp(1000);
        }
    }

    public void SaveTrueEndClear()
    {
        PlayerPrefs.SetInt(TestGameData.TRUEEND_KEY, 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 保存日時、画面のサムネイル (PNG の Base64)、乱数の状態を入れてスロットに書き込む
    /// </summary>
    public void Save(int slot)
    {
        Data.SaveDate = DateTime.Now.ToString("yyyy/MM/dd HH:mm");
        // The screenshot and random state are written into Data before serializing, so they go
        // into the same JSON; slot 2 uses the key SaveData2.
        Data.ImageData = Convert.ToBase64String(ScreenCapture.CaptureScreenshotAsTexture().EncodeToPNG());
        Data.RandomState = UnityEngine.Random.state;
        PlayerPrefs.SetString(SAVE_KEY + slot, JsonUtility.ToJson(Data));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// タイトルからのロードと同じく、スロット番号を渡してメインシーンを読み直す
    /// </summary>
    public void Load(int slot)
    {
        TitleController.LoadIndex = slot;
        // Reloading the scene lets Awake read the slot from LoadIndex, so a load in game takes the
        // same path as one from the title.
        SceneManager.LoadScene("3D_Main");
    }

    /// <summary>
    /// 空きスロットなら null
    /// </summary>
    public static T LoadData<T>(int slot) where T : class
    {
        string json = PlayerPrefs.GetString(SAVE_KEY + slot, string.Empty);
        return string.IsNullOrEmpty(json) ? null : JsonUtility.FromJson<T>(json);
    }

    public static int GetSaveDataCount()
    {
        int count = 0;
        // Only the keys SaveData0 up to MAX_SAVE_SLOT - 1 are counted; the bare old-format key
        // never is.
        for (int i = 0; i < TestGameData.MAX_SAVE_SLOT; i++)
        {
            if (PlayerPrefs.HasKey(SAVE_KEY + i))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// 一番小さい空きスロット。全部埋まっていれば MAX_SAVE_SLOT
    /// </summary>
    public static int GetSaveableNumber()
    {
        for (int i = 0; i < TestGameData.MAX_SAVE_SLOT; i++)
        {
            if (!PlayerPrefs.HasKey(SAVE_KEY + i))
            {
                return i;
            }
        }
        // MAX_SAVE_SLOT is not a valid slot, so callers must read it as no free slot.
        return TestGameData.MAX_SAVE_SLOT;
    }

    /// <summary>
    /// 旧形式のセーブ (全スロットをまとめた AllGameData) があれば、スロットごとのキーに分けて消す
    /// </summary>
    public static void SplitSaveData()
    {
        string json = PlayerPrefs.GetString(SAVE_KEY, string.Empty);
        if (string.IsNullOrEmpty(json))
        {
            return;
        }
        AllGameData all = JsonUtility.FromJson<AllGameData>(json);
        for (int i = 0; i < all.DataList.Count && i < TestGameData.MAX_SAVE_SLOT; i++)
        {
            // A per-slot save that already exists wins over the old entry. Old data with 3 entries
            // and slot 1 already saved writes only slots 0 and 2. Entries past MAX_SAVE_SLOT are
            // lost when the old key is deleted.
            if (!PlayerPrefs.HasKey(SAVE_KEY + i))
            {
                PlayerPrefs.SetString(SAVE_KEY + i, JsonUtility.ToJson(all.DataList[i]));
            }
        }
        PlayerPrefs.DeleteKey(SAVE_KEY);
        PlayerPrefs.Save();
    }
}
