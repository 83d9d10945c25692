/*
 * Fills one save/load slot with a save's slot number, mission text, score, save date, screenshot
 * and in-game time. The slot is highlighted when it is the selected node. Selection is shared
 * through SaveLoadManager: Start observes its NodeIndex, and the slot whose sibling position
 * matches shows its highlight, takes EventSystem focus and writes its SlotIndex back. Under mouse
 * operation, Tap sets that shared index.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System;
using EventSystems = UnityEngine.EventSystems;
using UnityEngine.EventSystems;
using GameDataEditor;

public class UI_SaveLoadSlot : MonoBehaviour
{
    #region EDITOR
    [SerializeField]
    private Image selectedImage;
    [SerializeField]
    private Image mainImage;
    [SerializeField]
    private Text numberText;
    [SerializeField]
    private Text missionText;
    [SerializeField]
    private Text scoreText;
    [SerializeField]
    private Text dayText;
    [SerializeField]
    private SwitchingText movieDateText;
    #endregion
    private bool isSave;
    private string preCapturePath;
    /// <summary>
    /// This slot's position among its siblings, compared with the manager's NodeIndex; SetNodeIndex
    /// refreshes it after the hierarchy is reordered.
    /// </summary>
    public int NodeIndex { get; private set; }
    /// <summary>
    /// The save slot index passed to SetData; it is written to the manager when this slot becomes
    /// selected.
    /// </summary>
    public int SlotIndex { get; private set; }

    private void Start()
    {
        NodeIndex = transform.GetSiblingIndex();
        // 選択中のノードインデックスを監視し、コールバックする
        gameObject
            .ObserveEveryValueChanged( _ => SingletonMonoBehaviour<SaveLoadManager>.Instance.NodeIndex)
            .Subscribe(x =>
            {
                // On a match this slot takes EventSystem focus and pushes its SlotIndex, so the
                // manager's SlotIndex follows the highlighted node.
                if (NodeIndex == x)
                {
                    selectedImage.gameObject.SetActive(true);
                    UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(gameObject);
                    SingletonMonoBehaviour<SaveLoadManager>.Instance.SlotIndex = SlotIndex;
                }
                else
                {
                    selectedImage.gameObject.SetActive(false);
                }
            })
            .AddTo(gameObject);
    }

    /// <summary>
    /// セーブ画面かロード画面かを設定する。
    /// </summary>
    /// <param name="isSave">セーブ画面ならtrue</param>
    public void ChangeMode(bool isSave)
    {
        this.isSave = isSave;
    }

    /// <summary>
    /// 自分が何番目のノードにいるかを取得し、nodeIndex変数に入れる
    /// </summary>
    public void SetNodeIndex()
    {
        NodeIndex = transform.GetSiblingIndex();
    }

    /// <summary>
    /// データの読み込み
    /// </summary>
    public bool SetData(TestGameData data, int index)
    {
		// スロット番号はPrefs内のインデックス（０～５）
        SlotIndex = index;

        // ここはスロットの番号なので+1
        numberText.text = string.Empty + (index + 1);

        // Every setter below does nothing on null data (the mission one through its null master
        // data), so for an empty slot only the number is written; the method always returns true.
        SetMainMission(data);
        SetSaveDate(data);
        SetMainImage(data);
        SetMovieDateText(data);

        return true;
    }

    /// <summary>
    /// セーブデータのメインミッションを取得
    /// </summary>
    private void SetMainMission(TestGameData data)
    {
        MainMissionMasterData.Param problemMasterData = null;

        // With a TitleController instance, the mission is looked up by ID in its list; without
        // one, the save's cached master data is used.
        if(SingletonMonoBehaviour<TitleController>.Instance != null && data != null)
        {
            problemMasterData = SingletonMonoBehaviour<TitleController>.Instance.MainMissionMasterDataList.Find(x => x.ID == data.CurrentWeeklyData.MainMissionID);
        }
        else if (data != null)
        {
            problemMasterData = data.CurrentWeeklyData.MasterData;
        }

        if (problemMasterData == null)
        {
            return;
        }
        SetTextMissionAndScore(data, problemMasterData);
    }

    /// <summary>
    /// それぞれのテキストを設定していく関数
    /// </summary>
    private void SetTextMissionAndScore(TestGameData data, MainMissionMasterData.Param masterData)
    {
        string text = string.Empty;
        string scoreName = string.Empty;
        SweetsData sweetsData = null;
        if (SingletonMonoBehaviour<TitleController>.Instance != null)
        {
            // The score label depends only on whether the true-end key exists; the TitleController
            // and AddMasterData branches differ only in where texts and cooking data come from.
            scoreName = CheckTrueEndClear() ? SingletonMonoBehaviour<TitleController>.Instance.GetText("VIEWER") : "Score";
            if (data.IsMainMissionEnd)
            {
                missionText.text = SingletonMonoBehaviour<TitleController>.Instance.GetText("GO_HOME");
            }
            else
            {
                text = SingletonMonoBehaviour<TitleController>.Instance.GetText("MAIN_MISSION");
                sweetsData = new SweetsData(SingletonMonoBehaviour<TitleController>.Instance.CookingMasterDataList.Find(x => x.ID == masterData.Sweets), 1);
                // MAIN_MISSION is used as a format string taking Option1, the sweets name and the
                // count as {0}, {1} and {2}.
                missionText.text = string.Format(text, masterData.Option1, sweetsData.Name, masterData.Num);
            }
        }
        else
        {
            scoreName = CheckTrueEndClear() ? AddMasterData.GetText("VIEWER") : "Score";
            if (data.IsMainMissionEnd)
            {
                missionText.text = AddMasterData.GetText("GO_HOME");
            }
            else
            {
                text = AddMasterData.GetText("MAIN_MISSION");
                sweetsData = new SweetsData(TestMasterData.CookingMasterDataList.Find(x => x.ID == masterData.Sweets), 1);
                missionText.text = string.Format(text, masterData.Option1, sweetsData.Name, masterData.Num);
            }
        }
        // The "#,##0" format groups thousands, so 1234567 views show as "Score : 1,234,567".
        scoreText.text = string.Format(scoreName + " : {0:#,##0}", data.Views);
    }

    /// <summary>
    /// トゥルーエンドをクリアしていたらtrueを返す
    /// </summary>
    private bool CheckTrueEndClear()
    {
        // Only the presence of the key counts; its stored value is never read.
        if (!PlayerPrefs.HasKey(TestGameData.TRUEEND_KEY))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// セーブデータの保存日を取得
    /// </summary>
    private void SetSaveDate(TestGameData data)
    {
        if (data != null)
        {
            dayText.text = data.SaveDate;
        }
    }

    /// <summary>
    /// セーブデータのメインイメージを取得
    /// </summary>
    private void SetMainImage(TestGameData data)
    {
        if (data != null)
        {
            // ImageData is Base64 text, decoded to bytes that the manager turns into the sprite.
            mainImage.sprite = SingletonMonoBehaviour<SaveLoadManager>.Instance.CreateSpriteFromBytes(System.Convert.FromBase64String(data.ImageData));
        }
    }

    /// <summary>
    /// セーブしたゲーム内時間の情報を取得
    /// </summary>
    private void SetMovieDateText(TestGameData data)
    {
        if (data != null)
        {
            // The day is stored from 0, so it is shown plus one, and each number is split into two
            // digits: day index 11 at 09:05 gives 1, 2, 0, 9, 0, 5.
            int day = data.GameTime.Day + 1;
            int h1 = data.GameTime.Hour / 10;
            int h2 = data.GameTime.Hour % 10;
            int m1 = data.GameTime.Minute / 10;
            int m2 = data.GameTime.Minute % 10;
            
            movieDateText.Format("DAY_MOVIE", day / 10, day % 10, h1, h2, m1, m2);
        }
    }

    /// <summary>
    /// タップしたときの処理
    /// </summary>
    public void Tap()
    {
        // セーブ演出中は処理しない
        if (SingletonMonoBehaviour<SaveLoadManager>.Instance.NowSaveEffect)
            return;

        // キー・マウス操作のとき
        if (Operation.Mouse == SingletonMonoBehaviour<OperationManager>.Instance.Operation)
        {
            // そのスロットが既に選ばれていたらメッセージを表示する
            if (SingletonMonoBehaviour<SaveLoadManager>.Instance.NodeIndex == NodeIndex)
            {
                // A click on the already-selected slot opens the message, while a first click only
                // selects the slot.
                SingletonMonoBehaviour<SaveLoadManager>.Instance.ShowHideMessage(true);
            }

            // 選択したスロットのインデックスを設定し、そのNodeの見た目を変える
            SingletonMonoBehaviour<SaveLoadManager>.Instance.NodeIndex = NodeIndex;
            SingletonMonoBehaviour<SaveLoadManager>.Instance.SlotIndex = SlotIndex;
        }

    }
}
