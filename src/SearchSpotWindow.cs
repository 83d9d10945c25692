/*
 * Drives the spot-selection panel of the search screen. It shows the chosen spot's name, sprite,
 * search time, success rate, nut icons and a message. The player moves between spots with the
 * arrow buttons, spot taps, or a stick with auto-repeat, and can then start a search or leave.
 * Start wires UniRx observers that poll the manager's SpotNumber and several game-data values each
 * frame, then redraw through SetData, ChangeButtonActive, ChangeSelectSpot and CheckActiveSpot.
 * Spot changes animate through the Animator bools ChangeLeft and ChangeRight, with
 * AnimationChecker callbacks applying the new spot mid-animation and clearing the flags at the
 * end. The flags nowChangeBalloon, nowReturn and nowSearching stop spot changes, returning and
 * searching from overlapping one another.
 */
using DG.Tweening;
using GameDataEditor;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System;

public class SearchSpotWindow : MonoBehaviour
{
    #region Editor
    // 4つの操作用UI（左下の方）
    [SerializeField]
    private OperationView select;
    [SerializeField]
    private OperationView ok;
    [SerializeField]
    private OperationView cancel;
    [SerializeField]
    private OperationView help;

    // 場所の名前が入ってるところ
    [SerializeField]
    private SwitchingText title;

    // 探す場所のスプライト
    [SerializeField]
    private Image spot;

    // 探すのにかかる時間情報
    [SerializeField]
    private SwitchingText time;

    // 探索レート情報が入ってるところ
    [SerializeField]
    private SwitchingText rate;

    // 上に出るメッセージ
    [SerializeField]
    private SwitchingText serif;

    // 左のボタン
    [SerializeField]
    private Button Button_Left;

    // 右のボタン
    [SerializeField]
    private Button Button_Right;

    // 入力を防ぐためのガード用オブジェクト
    [SerializeField]
    private GameObject gurdObject;
    #endregion

    /// <summary>
    /// Icons for the nuts found at the current spot; SetNutImage fills them from the front and
    /// hides the rest.
    /// </summary>
    [SerializeField]
    private List<Image> nutList = new List<Image>();

    /// <summary>
    /// One image per spot in spot order, each needing a Button for taps and a RectTransform for
    /// resizing; the last entry is the spot shown only when the true-end condition holds.
    /// </summary>
    [SerializeField]
    private List<Image> spotList = new List<Image>();

    /// <summary>
    /// Its ChangeLeft and ChangeRight bools play the balloon change, and layer 0's normalizedTime
    /// is read by nowAnimation to tell whether a state is still playing.
    /// </summary>
    [SerializeField]
    private Animator animator;
    // バルーン表示アニメーション中か判断するための変数
    private bool nowChangeBalloon = false;
    /// <summary>
    /// Set in the middle callback of an animated arrow change and cleared in the finished callback,
    /// so arrow clicks are ignored between the spot switch and the end of the animation.
    /// </summary>
    private bool isButtonBlock = false;
    // アニメーションの終わり側処理を行う場合に使用
    private AnimationChecker checker;

    // このパネルが最前面か判定するためのオブジェクト
	[SerializeField]
	private GameObject viewTop;
	// 工房へ戻る処理中のフラグです。
	private bool nowReturn = false;
	
	// チュートリアル真ん中で探すとき用
	[SerializeField]
	private GameObject exceptionViewTop;
	
	/// <summary>
	/// The running LongPushCoroutine while horizontal input is held; reset to null on release so
	/// the next press starts a fresh one.
	/// </summary>
	private Coroutine pressCorutine;
    /// <summary>
    /// True after a stick press was handled; blocks further presses until the stick returns to zero
    /// or the repeat coroutine clears it.
    /// </summary>
    private bool isAxisInUse;
    /// <summary>
    /// Set once a press has been held for 0.3 seconds; makes the arrow handlers switch instantly
    /// and skip the animation-in-progress check.
    /// </summary>
    private bool isLongPush;
    /// <summary>
    /// True from StartSearching until the manager's ActSearching completion callback runs.
    /// </summary>
    private bool nowSearching;

    /// <summary>
    /// 場所切り替え時のSE
    /// </summary>
    /// <param name="pitch">ピッチ</param>
    public void PlaySe(float pitch)
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("CGM3_Cute_Chirpy_Button_03_3", 0f, pitch);
    }

    /// <summary>
    /// 左ボタン
    /// </summary>
    public void Button_Left_OnClick()
    {
        // At the lowest spot there is nothing further to the left.
        if (SingletonMonoBehaviour<Wrap_SearchManager>.Instance.IsSpotNumberMin)
        {
            return;
        }
        // During a long push a running animation does not block the step, so held input keeps
        // scrolling; a normal click waits until the current state finishes.
        if ((!isLongPush && nowAnimation) || nowReturn || nowSearching)
        {
            return;
        }
        if (isButtonBlock)
        {
            return;
        }

        // Raised for the whole change so that StartSearching and ReturnKitchen refuse to run
        // meanwhile.
        nowChangeBalloon = true;

        // アニメーション中か長押し中ならアニメーションせずに切り替える
        if (animator.GetBool("ChangeLeft") || isLongPush)
        {
            // Instant path: the spot changes now, and both checker callbacks are cleared so a
            // pending animated change cannot fire a second ChangeSpotNumber or reset the flags
            // later.
            animator.SetBool("ChangeLeft", false);
            SingletonMonoBehaviour<Wrap_SearchManager>.Instance.ChangeSpotNumber(-1);
            checker.MiddleAction = null;
            checker.FinishedAction = null;
            nowChangeBalloon = false;
        }
        else
        {
            // Animated path: the spot number moves by one only when the checker reaches the middle
            // of the animation, so the redraw lines up with that point rather than with the click.
            animator.SetBool("ChangeLeft", true);
            checker.MiddleAction = () =>
            {
                SingletonMonoBehaviour<Wrap_SearchManager>.Instance.ChangeSpotNumber(-1);
                isButtonBlock = true;
            };
            // Clearing the bool stops the animation from replaying; the click block and change
            // flag are released with it.
            checker.FinishedAction = () =>
            {
                animator.SetBool("ChangeLeft", false);
                isButtonBlock = false;
                nowChangeBalloon = false;
            };
        }
    }

    /// <summary>
    /// 右ボタン
    /// </summary>
    public void Button_Right_OnClick()
    {
        // Mirror of the left handler using +1, IsSpotNumberMax and ChangeRight; the same guards
        // and the same instant or animated paths apply.
        if (SingletonMonoBehaviour<Wrap_SearchManager>.Instance.IsSpotNumberMax)
        {
            return;
        }
        if ((!isLongPush && nowAnimation) || nowReturn || nowSearching)
        {
            return;
        }
        if (isButtonBlock)
        {
            return;
        }

        nowChangeBalloon = true;

        // アニメーション中か長押し中ならアニメーションせずに切り替える
        if (animator.GetBool("ChangeRight") || isLongPush)
        {
            animator.SetBool("ChangeRight", false);
            SingletonMonoBehaviour<Wrap_SearchManager>.Instance.ChangeSpotNumber(1);
            checker.MiddleAction = null;
            checker.FinishedAction = null;
            nowChangeBalloon = false;
        }
        else
        {
            animator.SetBool("ChangeRight", true);
            checker.MiddleAction = () =>
            {
                SingletonMonoBehaviour<Wrap_SearchManager>.Instance.ChangeSpotNumber(1);
                isButtonBlock = true;
            };
            checker.FinishedAction = () =>
            {
                animator.SetBool("ChangeRight", false);
                isButtonBlock = false;
                nowChangeBalloon = false;
            };
        }
    }

    /// <summary>
    /// ObserveEveryValueChanged polls each expression every frame and emits when the result differs
    /// from the last one, starting with the first value, so each handler below also runs once right
    /// after Start; AddTo disposes every subscription when this GameObject is destroyed.
    /// </summary>
    void Start()
    {
        // アニメーションチェッカーを取得
        checker = GetComponent<AnimationChecker>();


        // スポットにタッチ処理を追加
        AddSpotListTouchAction();

        // 選択中の場所を監視
        gameObject
            .ObserveEveryValueChanged(_ => SingletonMonoBehaviour<Wrap_SearchManager>.Instance.SpotNumber)
            .Subscribe(x =>
            {
                // 有効なスポットの数
            	int maxSpotNumber = SingletonMonoBehaviour<Wrap_SearchManager>.Instance.GetActiveSpotNumber();
            
                // トゥルーエンド条件を満たしていて最大値に達したら
                if (SingletonMonoBehaviour<Wrap_SearchManager>.Instance.CheckTrueEndCondition() && x == maxSpotNumber)
                {
                    // 最後のスポットにする
                    SingletonMonoBehaviour<Wrap_SearchManager>.Instance.SpotNumber = spotList.Count - 1;
                }
                // With the true-end condition met, reaching index maxSpotNumber (one past the last
                // regular spot, whose indices run 0 to maxSpotNumber - 1) is redirected to the
                // final list entry. For example, with 5 active spots and 8 images, reaching 5 sets
                // SpotNumber to 7, and the observer then fires again on a later frame to redraw
                // for 7.
                SetData(x);
                // 左右ボタンの表示切り替え
                ChangeButtonActive(x);
                // 選択中のスポットを大きくする
                ChangeSelectSpot(x);
            })
            .AddTo(gameObject);
        
        
        // HP decides in SetSerif whether the cost can be paid, so an HP change redraws the current
        // spot.
        gameObject
            .ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.Hp)
            // 値の変更を検出した時は、SetDataを行う
            .Subscribe(x =>
            {
                int index = SingletonMonoBehaviour<Wrap_SearchManager>.Instance.SpotNumber;
                SetData(index);
            })
            .AddTo(gameObject);
        
		// 道具所持数監視
        gameObject
            .ObserveEveryValueChanged(_ => CountToolItem())
            .Subscribe(x =>
            {
                // The tool count feeds the time formula in SetData, so gaining or losing a tool
                // redraws the current spot.
                int index = SingletonMonoBehaviour<Wrap_SearchManager>.Instance.SpotNumber;
                SetData(index);
            })
            .AddTo(gameObject);
            
		// 探索レベル監視
        gameObject
            .ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.SearchLevelList[SingletonMonoBehaviour<Wrap_SearchManager>.Instance.SpotNumber])
            // 値の変更を検出した時は、SetDataを行う
            .Subscribe(x =>
            {
                // The observed level is the one for the spot selected at poll time, so a selection
                // change alone can also emit here; both paths redraw the same index.
                int index = SingletonMonoBehaviour<Wrap_SearchManager>.Instance.SpotNumber;
                SetData(index);
            })
            .AddTo(gameObject);
        
        // 所持アイテム数監視
        gameObject
            .ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.ItemList.Count)
            .Subscribe(x =>
            {
                // A change in the owned item count re-runs CheckActiveSpot, which shows only the
                // active spot images.
                CheckActiveSpot();
            })
            .AddTo(gameObject);
            
            
        // A flip of the main-mission all-clear result also re-runs CheckActiveSpot.
        gameObject
            .ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.CheckMainMissionAllClear())
            // 値の変更を検出した時は、有効なスポットを更新する
            .Subscribe(x =>
            {
                CheckActiveSpot();
            })
            .AddTo(gameObject);

        // OperationManagerのOperationを取得
        gameObject
            .ObserveEveryValueChanged(_ => SingletonMonoBehaviour<OperationManager>.Instance.Operation)
            .Subscribe(x =>
            {
                // The operation guide swaps its icons whenever the input mode changes between
                // mouse and controller.
                SetText(x);
            })
            .AddTo(gameObject);
    }

    /// <summary>
    /// True while the current layer-0 state has not reached the end of its first play
    /// (normalizedTime below 1); this is the gate that most inputs wait on.
    /// </summary>
    bool nowAnimation
    {
        get
        {
            return animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f;
        }
    }

	
    // Update is called once per frame
    void Update()
    {
        // ヘルプ表示中は処理しない
		if (SingletonMonoBehaviour<HelpManager>.Instance.IsHelp)
        {
            return;
        }

        // アドベンチャー中は処理しない（チュートリアルは除く）
        if (SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure && !SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
        {
            return;
        }

        // Both input readers run only when no help panel is shown and no adventure is running,
        // except the tutorial, which still takes input here.
        KeyMouseAction();
        ControllerAction();
    }

    /// <summary>
    /// 前パネルを挟んで工房に戻りたいときの処理
    /// </summary>
    private void ReturnKitchen()
    {
        // バルーン表示中、探し中は処理を行わない
        if (nowChangeBalloon || nowSearching)
        {
            return;
        }
        // 有効化
        nowReturn = true;

        // Steps are added in order: close the search view, hide the bag, then hide the search
        // character effect. Each step gets an onEnded callback, and the bag step invokes it at
        // once because ShowHideBag takes none.
        SingleTask task = new SingleTask();

        // 探す画面を閉じる
        task.Add(onEnded => SingletonMonoBehaviour<Wrap_SearchManager>.Instance.Hide(onEnded));
        // バッグを閉じる
        task.Add(onEnded => { SingletonMonoBehaviour<MenuFrontUI>.Instance.ShowHideBag(false); onEnded.Invoke(); });
        // キャラ画像
        task.Add(onEnded => SingletonMonoBehaviour<SearchEffectManager>.Instance.ShowEffectCharacter(false, onEnded));
        // The completion callback forces the back door open and clears nowReturn; until it runs,
        // spot changes and searching stay blocked.
        task.Play(() =>
        {
            SingletonMonoBehaviour<PatissierManager>.Instance.ForceBackDoorOpen();
            // 無効化
            nowReturn = false;
        });
    }

	// マウス操作
    private void KeyMouseAction()
    {
        // アニメーション中ですので、何もせず出ます。
        if (nowAnimation)
        {
            // No key or mouse input is read while an animation plays, so a right click or H
            // pressed mid-change is ignored.
            return;
        }

		// このパネルが有効で最前面でなければ処理しない
        if (!viewTop.activeSelf
            || SingletonMonoBehaviour<UIManager>.Instance.GetForemostObj() != viewTop)
            return;
        // Right click leaves to the kitchen and H opens help, both only when this panel is active
        // and is the foremost object reported by UIManager.
        if (Input.GetMouseButtonDown(1))
        {
            ReturnKitchen();
        }
        if (Input.GetKeyDown(KeyCode.H))
        {
            ShowHelp();
        }
    }


	// コントローラー操作
    private void ControllerAction()
    {
    	// フロントUIレイヤー
        GameObject viewTopFrontUI = SingletonMonoBehaviour<UIManager>.Instance.GetForemostObj();
        
        // このパネルが有効で最前面でなければ処理しない
        if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
        {
        	// In the tutorial the panel also answers when exceptionViewTop is foremost, so a
        	// search can start while that object is on top.
        	if (!viewTop.activeSelf || (viewTopFrontUI != viewTop && viewTopFrontUI != exceptionViewTop))
            	return;
        }
        else
        {
            if (!viewTop.activeSelf || viewTopFrontUI != viewTop)
            	return;
        }
            
        // 探し開始
        if (InputManager.OkButton())
        {
            // アニメーション中でなければ
            if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
            {
                // Same not-animating test as nowAnimation, written inline.
                StartSearching();
            }
        }

		// チュートリアルは左右の場所操作を不能へ
        if (!SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
        {
            // Spot changes are read before the animation gate so that a held stick keeps repeating
            // during an animation; cancel and help below wait for it to finish.
            ControllerChangeSpot();

            // アニメーション中なら何もせず返す
            if (nowAnimation)
            {
                return;
            }

            if (InputManager.CancelButton())
            {
                ReturnKitchen();
            }

            if (InputManager.StartButton())
            {
                ShowHelp();
            }
        }
    }

    /// <summary>
    /// コントローラーでの場所切り替え
    /// </summary>
    private void ControllerChangeSpot()
    {
    	// 横方向の入力
        float horizontal = Mathf.RoundToInt(InputManager.HorizontalRaw());

        // 入力がある
        if (horizontal != 0)
        {
            // 長押し判定用のコルーチンを開始
            if (pressCorutine == null)
            {
                // Only one repeat coroutine runs per hold; it is started only if none is running.
                pressCorutine = StartCoroutine(LongPushCoroutine());
            }

            // 軸を使っていない状態なら
            if (!isAxisInUse)
            {
                // 入力操作が右
                if (horizontal == 1)
                {
                    // horizontal is the raw axis rounded, so a tilt of -0.6 counts as -1 and 0.4
                    // as 0; the first frame of a press fires one click immediately.
                    Button_Right_OnClick();
                }
                // 入力操作が左
                else if (horizontal == -1)
                {
                    Button_Left_OnClick();
                }
                //長押し処理中
                if (pressCorutine != null)
                {
                	// コルーチンが再度許可するまで軸を使わせない
                    isAxisInUse = true;
                }
            }
        }
        // 方向キーの入力がなかった時の分岐
        if(horizontal == 0)
        {
            // Releasing the stick re-arms the next press and ends any long push; stopping the
            // coroutine and nulling it lets the next press restart the 0.3 second delay.
            isAxisInUse = false;
            // 長押し判定中なら
            if (pressCorutine != null)
            {
            	// 長押し処理に入っていないに変更
                isLongPush = false;
                // 動作中のコルーチンを停止させる
                StopCoroutine(pressCorutine);
                // 再試行用
                pressCorutine = null;
            }
        }
    }

    /// <summary>
    /// 押してから0.3秒後、0.14秒ごとに長押し入力を受け付けるコルーチン
    /// </summary>
    private IEnumerator LongPushCoroutine()
    {
        // For a held stick, the click at press time sets isAxisInUse. At 0.3 seconds this loop
        // clears it and sets isLongPush, allowing the next click, and then does so again every
        // 0.14 seconds, so steps land near 0.3, 0.44 and 0.58 seconds. The loop ends only when
        // ControllerChangeSpot stops it on release.
        yield return new WaitForSeconds(0.3f);
        while (true)
        {
            isLongPush = true;
            isAxisInUse = false;
            yield return new WaitForSeconds(0.14f);
        }

    }

    /// <summary>
    /// 探しの開始
    /// </summary>
    private void StartSearching()
    {
        // バルーン切り替え中、戻り中は開始しない
        if (nowChangeBalloon || nowReturn)
        {
            return;
        }
        // チュートリアル中はパネルがアニメーションしている場合では移行をさせないように
        if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorialPanelPlayAnimation())
        {
        	return;
        }
        //探し中です
        nowSearching = true;
        // nowSearching stays true until the manager calls back at the end of the search, blocking
        // spot changes and returning in the meantime.
        SingletonMonoBehaviour<Wrap_SearchManager>.Instance.ActSearching(() =>
        {
        	//探し終わりましたよ〜
            nowSearching = false;
        });
    }

    /// <summary>
    /// ヘルプ
    /// </summary>
    public void ShowHelp()
    {
        if (!SingletonMonoBehaviour<HelpManager>.Instance.IsHelp)
        {
            SingletonMonoBehaviour<HelpManager>.Instance.MakeHelpPanel(1 + "a", true);
        }
    }

    /// <summary>
    /// 操作方法に応じた操作ガイドの設定
    /// </summary>
    /// <param name="operation"></param>
    private void SetText(Operation operation)
    {
        // The select guide is filled in both modes but hidden for mouse, which has no stick
        // selection.
        select.SetData(OperationIcon.Stick_L, "SEARCH_SELECT");

        if (operation == Operation.Mouse)
        {
            select.gameObject.SetActive(false);
            ok.SetData(OperationIcon.Mouse_L, "SEARCH_OK");
            cancel.SetData(OperationIcon.Mouse_R, "SEARCH_CANCEL");
            help.SetData(OperationIcon.KeyBord_H, "HELP");
        }
        else
        {
            select.gameObject.SetActive(true);
            ok.SetData(OperationIcon.Button_A, "SEARCH_OK");
            cancel.SetData(OperationIcon.Button_B, "SEARCH_CANCEL");
            help.SetData(OperationIcon.Button_Start, "HELP");
        }
    }

    /// <summary>
    /// UI左側の場所、場所のスプライト、時間やら
    /// </summary>
    /// <param name="index"></param>
    public void SetData(int index)
    {
        // index must be a valid position in SearchMasterDataList; it also indexes the search
        // sprite and SearchLevelList.
        SearchMasterData.Param searchData = TestMasterData.SearchMasterDataList[index];

        // 言語によって場所の名前を変化
        switch (LanguageInfo.Language.Type)
        {
            // Language types not listed here leave the previous title text in place.
            case LanguageType.Japanese:
                title.text = searchData.Name;
                break;
            case LanguageType.English:
                title.text = searchData.Name2;
                break;
            case LanguageType.Chinese1:
                title.text = searchData.Name3;
                break;
            case LanguageType.Chinese2:
                title.text = searchData.Name4;
                break;
        }

        // 探すときのスプライトを変化
        spot.sprite = AddMasterData.GetSearchSprite(index);

        
        // Each owned tool cuts 12.5% off the shown time: a time of 60 with 2 tools gives 60 × 0.75
        // = 45, and 4 tools halve it; the int cast drops any fraction.
        int toolNum = CountToolItem();
        time.Format("SEARCH_TIME", (int)(searchData.Time * (1 - toolNum * 0.125f)));
        SetNutImage(searchData);

        TestGameData gameData = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        // The integer part of the level value gives 10% per level, and its fraction in thousandths
        // is scaled by 10 / (level + 1). For example, 0.005 gives 0 + 5 × 10 = 50, and 3.004 gives
        // 30 + (int)(4 × 2.5) = 40.
        int level = (int)gameData.SearchLevelList[index];
        float remainder = gameData.SearchLevelList[index] - level;
        int percentRemainder = Mathf.RoundToInt(remainder * 1000);
        float lvCorrectionValue = 1.0f / (level + 1) * 10;
        int percent = level * 10;
        percent += (int)(percentRemainder * lvCorrectionValue);
        rate.Format("SEARCH_RATE", percent);
        // The same percent also picks the message band.
        SetSerif(searchData, percent);
    }
    
    /// <summary>
    /// ここでアップグレードの数を数えてる。
    /// </summary>
    private int CountToolItem()
    {
        // Counts which of SEARCHTOOL and the next three item IDs are owned, giving a result from 0
        // to 4.
        int count = 0;
        for (int i = 0; i < 4; i++)
        {
            if (SingletonMonoBehaviour<TestGameController>.Instance.Data.ContainsItem(ItemData.SEARCHTOOL + i))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// その場所で見つかる木の実の画像を設定する
    /// </summary>
    /// <param name="searchData"></param>
    private void SetNutImage(SearchMasterData.Param searchData)
    {
        //木の実のイメージを全て非表示にする
        foreach (var image in nutList)
        {
            // Every icon is hidden first so that icons from the previously shown spot do not
            // linger.
            image.gameObject.SetActive(false);
        }
        int nutListcount = 0;
        for (int i = 0; i < searchData.NutList.Count; i++)
        {
            // Position i in NutList picks the sprite, and the value there must exceed 2 for the
            // nut to show; matches fill the icon slots in order, and any match beyond the size of
            // nutList is dropped.
            if (searchData.NutList[i] > 2 && nutList.Count > nutListcount)
            { 
                //木の実の画像を設定して表示する
                nutList[nutListcount].sprite = AddMasterData.GetNutSprite(i);
                nutList[nutListcount].gameObject.SetActive(true);
                nutListcount++;
            }
        }
    }

    /// <summary>
    /// 場所とレートに応じたセリフを設定する
    /// </summary>
    /// <param name="searchData"></param>
    /// <param name="percent"></param>
    private void SetSerif(SearchMasterData.Param searchData, int percent)
    {
    	// 色の初期化
        serif.color = new Color(0.196f, 0.196f, 0.196f);
        
		// コストと時間が1の場所なら
        if (searchData.Cost == 1 && searchData.Time == 1)
        {
        	//UFO
            serif.Format("SEARCH_UFO", string.Empty);
            return;
        }

		// 道具の所持数
        int toolNum = SingletonMonoBehaviour<Wrap_SearchManager>.Instance.GetToolItemNumber();
        // The cost is cut by 12.5% per tool, like the time: a cost of 20 with 2 tools becomes 15,
        // and HP of exactly 15 already counts as not enough. The red set here is why the colour is
        // reset to dark grey at the top of every call.
        if (searchData.Cost * (1 - toolNum * 0.125f) >= SingletonMonoBehaviour<TestGameController>.Instance.Data.Hp)
        {
            serif.color = Color.red;
            // 体力が足りない
            serif.Format("SEARCH_IMPOSSIBLE", string.Empty);
            return;
        }

        // 確率MAX時
        if (percent == 100)
        {
            // 100 matches here and none of the later branches, so the perfect text stays; values
            // from 1 to 9, or above 100, match no branch and get no message written.
            serif.Format("SEARCH_PERFECT", string.Empty);
        }
        // 確率0時
        if (percent == 0)
        {
            serif.Format("SEARCH_FIRST", string.Empty);
        }
        // それ以外の検査出来た時のメッセージ
        else if (percent < 100 && percent >= 90)
        {
            serif.Format("SEARCH_LEVEL4", string.Empty);
        }
        else if (percent < 90 && percent >= 60)
        {
            serif.Format("SEARCH_LEVEL3", string.Empty);
        }
        else if (percent < 60 && percent >= 30)
        {
            serif.Format("SEARCH_LEVEL2", string.Empty);
        }
        else if (percent < 30 && percent >= 10)
        {
            serif.Format("SEARCH_LEVEL1", string.Empty);
        }
    }

    /// <summary>
    /// 左右ボタン表示、非表示
    /// </summary>
    /// <param name="index"></param>
    private void ChangeButtonActive(int index)
    {
        // The left button is hidden on the first spot.
        Button_Left.gameObject.SetActive(index != 0);

        // トゥルーエンド条件を満たしている場合は最後のスポットまで選べる
        if (SingletonMonoBehaviour<Wrap_SearchManager>.Instance.CheckTrueEndCondition())
        {
            // With the true-end condition met, the right button hides only on the last list entry;
            // otherwise it hides on the last active spot, e.g. at index 4 when 5 spots are active.
            Button_Right.gameObject.SetActive(index != spotList.Count - 1);
        }
        else
        {
            int maxSpotNumber = SingletonMonoBehaviour<Wrap_SearchManager>.Instance.GetActiveSpotNumber();

            Button_Right.gameObject.SetActive(index != maxSpotNumber - 1);
        }
    }

	// 選択中のスポットを大きくする
    private void ChangeSelectSpot(int index)
    {
    	// スポットのリストの数だけ
        for (int i = 0; i < spotList.Count; i++)
        {
            // それぞれのスポットをRectTransformで取得して
            RectTransform rect = spotList[i].GetComponent<RectTransform>();
            
            // The selected spot is drawn 128 square and every other spot 76 square.
            int size = i == index ? 128 : 76;
            // それぞれのサイズを変える
            rect.sizeDelta = new Vector2(size, size);
        }
    }

    /// <summary>
    /// スポットにタッチ処理を追加
    /// </summary>
    private void AddSpotListTouchAction()
    {
        for (int i = 0; i < spotList.Count; i++)
        {
            Button button = spotList[i].GetComponent<Button>();
            // Clearing first keeps a repeated call from adding a second listener to the same
            // button.
            button.onClick.RemoveAllListeners();
            // Copying i gives each closure its own index; capturing the loop variable would hand
            // every listener the final value of i.
            int index = i;
            button.onClick.AddListener(() =>
            {
                // Unlike the arrow buttons, a tap has no long-push path, ignores isButtonBlock,
                // and always waits for any animation to end.
                if (nowAnimation || nowReturn || nowSearching)
                {
                    return;
                }

                // バルーン表示アニメーション中
                nowChangeBalloon = true;

                // 現在の場所より左を選んだ時
                if (SingletonMonoBehaviour<Wrap_SearchManager>.Instance.SpotNumber > index)
                {
                    // The direction only picks the animation; the middle callback jumps straight
                    // to the tapped index, so one tap can move several spots.
                    animator.SetBool("ChangeLeft", true);
                }
                // 現在の場所より右を選んだ時
                else if (SingletonMonoBehaviour<Wrap_SearchManager>.Instance.SpotNumber < index)
                {
                    animator.SetBool("ChangeRight", true);
                }
                else
                {
                    // 今選んでいる探す場所をタッチした時にアニメーションするのを防ぐ
                    nowChangeBalloon = false;
                    // Tapping the current spot clears the flag and leaves the checker callbacks
                    // untouched.
                    return;
                }

                // アニメーションが真ん中くらいに達した時に場所を変える
                checker.MiddleAction = () =>
                {
                    SingletonMonoBehaviour<Wrap_SearchManager>.Instance.SpotNumber = index;
                };

                // アニメーション終了時にパラメータを戻す
                checker.FinishedAction = () =>
                {
                    // Both bools are cleared because this path may have set either one.
                    animator.SetBool("ChangeLeft", false);
                    animator.SetBool("ChangeRight", false);
                    // バルーン表示アニメーション終わり
                    nowChangeBalloon = false;
                };
            });
        }
    }
    
    /// <summary>
    /// 有効なスポットだけ表示する
    /// </summary>
    private void CheckActiveSpot()
    {
        // 有効なスポットの数を取得
        int maxSpotNumber = SingletonMonoBehaviour<Wrap_SearchManager>.Instance.GetActiveSpotNumber();
        
        // 有効な数までスポットを表示する
        for (int i = 0; i < spotList.Count; i++)
        {
            // Spots below the active count are shown; the rest are hidden.
            spotList[i].gameObject.SetActive(i < maxSpotNumber);
        }

        // The last image is then governed only by the true-end condition, overriding the loop's
        // result for that entry.
        spotList[spotList.Count - 1].gameObject.SetActive(SingletonMonoBehaviour<Wrap_SearchManager>.Instance.CheckTrueEndCondition());
    }

    // スポットの数を返す
    public int GetMaxSpotNumber()
    {
        return spotList.Count;
    }

    //タッチ押しイベントをトリガーで取得
    public void OnPointClick(BaseEventData data)
    {
        // Only a pointer whose id equals PointId.Mouse starts a search; this overload skips the
        // nowAnimation check, while StartSearching still checks its own flags.
        PointerEventData pointerEvent = (PointerEventData)data;
        //左クリック
        if (pointerEvent.pointerId == (int)PointId.Mouse)
        {
            //開始処理
            StartSearching();
        }
    }

    public void OnPointClick()
    {
        // The parameterless overload waits for the current animation to finish.
        if (nowAnimation)
        {
            return;
        }
        //開始処理
        StartSearching();
    }

    //ガード用オブジェクトの表示切り替え
    public void GurdObjectShowHide(bool isShow)
    {
        gurdObject.SetActive(isShow);
    }
}
