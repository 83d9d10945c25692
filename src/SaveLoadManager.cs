/*
 * Links the save/load window to the game controller. It tracks the selected mode, list node and
 * save slot, and runs save and load as single-step tasks. Saving plays a capture effect, writes
 * the slot, and updates the window's slot list; NowSaveEffect stays true until the task completes.
 * Loading first shows the loading window. It then either loads in place, when a game controller
 * exists, or records the slot and switches to the main scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;

public class SaveLoadManager : SingletonMonoBehaviour<SaveLoadManager>
{
    [SerializeField] SaveLoadWindow saveLoadWindow;

    /// <summary>
    /// 現在のモードの番号
    /// </summary>
    public int ModeIndex = 1;

    /// <summary>
    /// 現在選択されているノードの番号 
    /// </summary>
    public int NodeIndex;

    /// <summary>
    /// 現在選択されているスロットの番号 
    /// </summary>
    public int SlotIndex;

    void Awake()
    {
        TestGameController.SplitSaveData();
    }

    /// <summary>
    /// モードの番号を変更加算する
    /// </summary>
    /// <param name="addNumber">加算する変更値</param>
    public void ChangeModeIndex(int addNumber)
    {
        // The lowest mode is 1 while a title controller exists and 0 otherwise, and the highest is
        // 2. For example, mode 1 plus -1 on the title screen stays 1.
        int min = TitleController.Instance == null ? 0 : 1;

        ModeIndex = Mathf.Clamp(ModeIndex + addNumber, min, 2);
    }


    /// <summary>
    /// 選択ノードの番号を変更加算する
    /// </summary>
    /// <param name="addNumber">加算する変更値</param>
    public void ChangeSlotIndex(int addNumber)
    {
        // This moves NodeIndex, not SlotIndex, clamped to the window's slot count. With 5 slots, 4
        // + 1 stays 4.
        NodeIndex = Mathf.Clamp(NodeIndex + addNumber, 0, saveLoadWindow.GetSlotCount() - 1);
    }

    public void ShowHide()
    {
        if (saveLoadWindow.IsShow)
        {
            saveLoadWindow.Close(true);
        }
        else
        {
            saveLoadWindow.Show();
        }
    }

    public void ShowHideMessage(bool isShow)
    {
        saveLoadWindow.ShowHideMessage(isShow);
    }

    public bool NowSaveEffect { get; private set; }
    public void Save(bool isOverwrite, Action onEnded = null)
    {
        NowSaveEffect = true;

        ShowHideMessage(false);

        var task = new SingleTask();

        # region Save Process
        task.Add(ended =>
        {
            // ended goes to the window's capture effect, and the actual save runs in the second
            // callback.
            saveLoadWindow.CaptureEffect(ended,
            () =>
            {
                AudioManager.Instance.PlaySE("CGM3_Save_Load_02_2", 0f, 1f);
                CameraEffectManager.Instance.CaptureEffect();

                TestGameController.Instance.Save(SlotIndex);

                if (isOverwrite)
                {
                    saveLoadWindow.OverwriteSlot(SlotIndex, NodeIndex);
                }
                else
                {
                    saveLoadWindow.MakeNewSlot(SlotIndex);
                }

                if (onEnded != null) onEnded();
            });
        });
        #endregion

        task.Play(() => { NowSaveEffect = false; }); // 完了処理
    }

    public void Load()
    {
        if (TestGameController.Instance != null)
        {
            var task = new SingleTask();

            #region Load Preccess
            task.Add(onEnded =>
            {
                LoadingWindowView.Show(onEnded);
            });
            #endregion
            task.Play(() =>
            {
                #region Control Window
                ShowHideMessage(false);
                saveLoadWindow.Close(false);
                #endregion

                #region Play Game
                TestGameController.Instance.Load(SlotIndex);
                #endregion

                // After loading in place, the selection goes back to the first node.
                NodeIndex = 0;
            });
        }
        else
        {
            var task = new SingleTask();

            #region Load Process
            task.Add(onEnded =>
            {
                LoadingWindowView.Show(onEnded);
            });
            #endregion

            task.Play(() =>
            {
                // LoadIndex is a static field, so the chosen slot survives the scene switch.
                TitleController.LoadIndex = SlotIndex;
                SceneManager.LoadScene("3D_Main");
            });
        }
    }

    public void NewSave()
    {
        int saveCount = TestGameController.GetSaveDataCount();
        int saveableNumber = TestGameController.GetSaveableNumber();

        // Nothing is saved when the next saveable slot number has reached the maximum.
        if (saveableNumber >= TestGameData.MAX_SAVE_SLOT)
        {
            return;
        }

        SlotIndex = saveableNumber;
        // NodeIndex is -1 while the save runs. Afterwards it becomes saveCount minus the slot
        // number, so 3 saves and slot 1 give node 2.
        NodeIndex = -1;

        Save(false, () =>
        {
            NodeIndex = saveCount - saveableNumber;
        });
    }

    public Sprite CreateSpriteFromBytes(byte[] bytes)
    {
        // LoadImage resizes the 0x0 texture to the decoded image. The sprite therefore covers the
        // whole image, with its pivot at the bottom-left.
        Texture2D texture = new Texture2D(0, 0);
        texture.LoadImage(bytes);

        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
    }

    public void DeleteSaveData()
    {
        // This clears every PlayerPrefs key, not only save data.
        PlayerPrefs.DeleteAll();
    }
}
