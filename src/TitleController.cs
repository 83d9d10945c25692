/*
 * Title scene controller, reached as a singleton. It exposes master data lists and text and sprite
 * lookups for other code. Awake chains loads: first the title UI, then either the Opening_Shop
 * scene when there are no saves, or the title room and random guests. It finds the fade mask only
 * after those loads. Start fades that mask out over two seconds and plays the title BGM unless the
 * opening path was taken. StartNewGame moves on to the game, and Update quits whenever
 * AchievementManager is not initialized.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BKSystem.IO;
using UnityEngine.SceneManagement;
using UniRx;
using UniRx.Triggers;
using UnityEngine.UI;

/// <summary>
/// タイトル画面を取り扱うクラス
/// </summary>
public class TitleController : SingletonMonoBehaviour<TitleController>
{
    [SerializeField]
    public MainMissionMasterData MainMissionMasterDataBase;

    [SerializeField]
    public CookingMasterData CookingMasterDataBase;

    /// <summary>
    /// Dictionary here is a project type with no type arguments, not
    /// System.Collections.Generic.Dictionary.
    /// </summary>
    [SerializeField]
    public Dictionary DictionaryBase;

    [SerializeField]
    public SpriteTable SpriteTableBaseForOperation;

    /// <summary>
    /// Both lists read only the first sheet of their asset.
    /// </summary>
    public List<MainMissionMasterData.Param> MainMissionMasterDataList => MainMissionMasterDataBase.sheets[0].list;

    public List<CookingMasterData.Param> CookingMasterDataList => CookingMasterDataBase.sheets[0].list;

    // テキスト取得
    public string GetText(string key)
    {
        // Looks the key up in the first sheet of the text asset.
        return DictionaryBase.sheets[0].GetValue(key);
    }

    public Sprite GetOperationSprite(string fileName)
    {
        return SpriteTableBaseForOperation.GetSprite(fileName);
    }

    public Platform Platform;
    public Text TestText;
    /// <summary>
    /// Static, so it survives scene loads; StartNewGame sets -999 just before loading 3D_Main.
    /// </summary>
    public static int LoadIndex = -1;

    private Image mask;

    void Awake()
    {
        Platform = Platform.PC;

        SingleTask tasks = new SingleTask();

        // UIの読み込み
        tasks.Add((onEnded) => SingletonMonoBehaviour<UIManager>.Instance.LoadTitleUI(onEnded));

        tasks.Play(() =>
        {
            SingleTask tasks2 = new SingleTask();
            // No saves means first run: that flag picks what loads here, and later whether the
            // title canvas is hidden and whether the BGM plays.
            isOpening = TestGameController.GetSaveDataCount() == 0;
            if (isOpening)
            {
                // Loaded additively so the title scene stays; onEnded is called right away, while
                // Unity finishes the scene load on the next frame.
                tasks2.Add((onEnded) => { SceneManager.LoadScene("Opening_Shop", LoadSceneMode.Additive); onEnded(); });
            }
            else
            {

                // 部屋の読み込み
                tasks2.Add((onEnded) => SingletonMonoBehaviour<RoomManager>.Instance.LoadTitleRoom(onEnded));

                // ゲストの呼び込み
                tasks2.Add((onEnded) => SingletonMonoBehaviour<TitleGuestManager>.Instance.MakeRandomGuest(onEnded));
            }

            tasks2.Play(() =>
            {
                // The mask is looked up by object name only after the UI and room loads have
                // finished.
                mask = GameObject.Find("Image_Mask").GetComponent<Image>();

                if (isOpening)
                {
                    SingletonMonoBehaviour<UIManager>.Instance.HideTitleCanvas();
                }
            });
        });
    }

    public bool IsMask{ get; private set; }

    private bool isOpening;
    
    void Start()
    {
        IsMask = true;
        float effecttime = 2f;
        // Scan adds up deltaTime into elapsed seconds, and TakeWhile ends the stream once that
        // passes 2, which fires the completion handler; e.g. after 0.5 s alpha is 1 - 0.5/2 =
        // 0.75.
        this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a, b) => a + b)
        .TakeWhile(t => t <= effecttime)
        .Subscribe(t2 =>
        {
            float alfa = 1.0f - (t2 / effecttime);
            mask.color = new Color(0f, 0f, 0f, alfa);
        }, () =>
        {
            // Completion clears IsMask, zeroes alpha and deactivates the mask, so it no longer
            // covers the title.
            IsMask = false;
            mask.color = new Color(0f, 0f, 0f, 0.0f);
            mask.gameObject.SetActive(false);
            if (!isOpening)
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM(AudioManager.BGM_TITLE, 0.5f);
            }
        }).AddTo(gameObject);
    }

    /// <summary>
    /// ゲーム開始
    /// </summary>
    public static void StartNewGame(bool isOpening = false)
    {
        // BGM stops before the loading window is shown.
        SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();

        SingleTask tasks = new SingleTask();
        tasks.Add((onEnded) => LoadingWindowView.Show(onEnded));
        tasks.Play(() =>
        {
            // The opening path stays in the current scene: it adds Opening_Shop, hides the title
            // UI and closes the save/load window; the other path replaces the scene with 3D_Main.
            if (isOpening)
            {
                SceneManager.LoadScene("Opening_Shop", LoadSceneMode.Additive);
                // タイトル画面のUIを閉じておく
                SingletonMonoBehaviour<UIManager>.Instance.HideTitleCanvas();
                SaveLoadWindow saveWindow = SingletonMonoBehaviour<UIManager>.Instance.GetSaveLoadWindow();
                saveWindow.Close(false);
            }
            else
            {
                TitleController.LoadIndex = -999;
                UnityEngine.SceneManagement.SceneManager.LoadScene("3D_Main");
            }
        });
    }

    /// <summary>
    /// シミュレーションへ移動
    /// </summary>
    public void MoveSimulator()
    {
        SceneManager.LoadScene("A02_TestGame");
    }

    void Update()
    {
        // Checked every frame, so the app quits as soon as the flag is false.
        if (!AchievementManager.Initialized)
        {
            // なんかSteam関係エラーでたので終わる！
            Application.Quit();
        }
    }
}
