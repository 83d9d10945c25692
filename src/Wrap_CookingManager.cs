/*
 * Runs the cooking menu. ShowDetail picks a recipe into TargetCooking and resets the batch size to
 * 1; the batch size steps through 1, 3 and 5 with matching time rates 1.0, 1.5 and 2.0; ActCooking
 * hides the details, ends the pause, cooks and plays the effects. Outside the tutorial,
 * ReCookingStart then applies cost, experience and bag contents, waits until no level-up is
 * running, shows each newly unlocked recipe, and reopens the selection or closes the menu when Hp
 * has fallen to 0. Window changes set the Animator bool Active and continue from AnimationChecker
 * callbacks, with gurdObject shown while a change runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;
using UniRx.Triggers;

public class Wrap_CookingManager : SingletonMonoBehaviour<Wrap_CookingManager>
{
    /// <summary>
    /// Set by ShowDetail and cleared by HideDetail once the detail window has faded out;
    /// CheckHaveNut, ActCooking and CookingAction read it.
    /// </summary>
    public CookingMasterData.Param TargetCooking;

    /// <summary>一度に何個作るか</summary>
    private readonly List<int> countList = new List<int> { 1, 3, 5 };
    /// <summary>どれくらいlessTimeが変化するか</summary>
    private readonly List<float> rateList = new List<float> { 1.0f, 1.5f, 2.0f };

    [SerializeField]
    private CookingManager cookingManager;

    #region 中でのウィンドウ
    [SerializeField]
    private CookingSelectWindow selectWindow;
    [SerializeField]
    private CookingDescWindow descWindow;
    [SerializeField]//新しいレシピが出るたびに出てくるWindow
    private NewRecipeWindow newRecipeWindow;
    #endregion

    public int Index { get; private set; }

    private SweetsData resultSweets;

    public void ChangeIndex(int addNumber)
    {
        Index = Mathf.Clamp(Index + addNumber, 0, selectWindow.ShowSweetsCount() - 1);
    }

    public int CookingCount { get; private set; }
    /// <summary>
    /// Paired by position with countList through the observer in Start: a batch of 3 gives rate
    /// 1.5.
    /// </summary>
    public float TimeRate { get; private set; }

    public void ChangeCookingCount(bool isPlus)
    {
        // FindIndex gives -1 when the count is not in countList, such as 0 before any ShowDetail,
        // and either direction then clamps to index 0, batch 1. From 3, plus gives 5; from 5, plus
        // stays at 5.
        int index = countList.FindIndex(x => x == CookingCount);
        index = Mathf.Clamp(isPlus ? index + 1 : index - 1, 0, countList.Count - 1);

        CookingCount = countList[index];

        // The tutorial advances on each call, even when the clamp leaves the count unchanged.
        if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.DeleteTutorialPanel();
            SingletonMonoBehaviour<AdventureManager>.Instance.NextTutorial();
        }
    }

    void Start()
    {
        // UniRx polls CookingCount every frame and reacts when it changes; the >0 check keeps
        // IndexOf from returning -1 for the initial 0. The subscription is disposed with this game
        // object.
        this.gameObject.ObserveEveryValueChanged(_ => CookingCount).Subscribe(x =>
        {
            if (CookingCount > 0)
            {
                TimeRate = rateList[countList.IndexOf(CookingCount)];
            }
        }).AddTo(this.gameObject);
    }

    void Update()
    {
        //--端の値より先には行かない--
        descWindow.ChangeLeftButtonActive(CookingCount != countList[0]);
        // At batch 1 the left button is off and at 5 the right one is; 3 enables both.
        descWindow.ChangeRightButtonActive(CookingCount != countList[countList.Count - 1]);
        //-------
    }

    /// <summary>SelectWindowの表示・非表示を切り替える</summary>
    public void SelectWindowShowHide(bool isShow, bool isDelay = true)
    {
        if (isShow)
        {
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);

            List<GameObject> userObjList;

            userObjList = new List<GameObject>() { selectWindow.gameObject, descWindow.gameObject };

            // A pause already running is left as it is; a new one is started with 0.5 s, or 0 when
            // isDelay is false.
            if (!SingletonMonoBehaviour<PauseManager>.Instance.IsPause)
            {
                SingletonMonoBehaviour<PauseManager>.Instance.StartPause(userObjList, isDelay ? 0.5f : 0f);
            }
        }
        else
        {
            SingletonMonoBehaviour<PauseManager>.Instance.EndPause();
        }

        if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.NextTutorial();
        }

        SingleTask st = new SingleTask();

        st.Add((onEnded) =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.WaitMakeTutorialPanel(onEnded);
        });

        // The window animation starts only after WaitMakeTutorialPanel has called the step's
        // callback, and FinishedAction then hides gurdObject once that animation ends.
        st.Play(() =>
        {
            selectWindow.GetComponent<Animator>().SetBool("Active", isShow);

            selectWindow.GetComponent<AnimationChecker>().FinishedAction = () =>
            {
                GurdObjectShowHide(false);
            };

            if (!isShow)
            {
                SingletonMonoBehaviour<MenuFrontUI>.Instance.ShowHideBag(false);
            }
        });
    }

    public void DescWindowHide(System.Action onEnded)
    {
        GurdObjectShowHide(true);

        descWindow.GetComponent<Animator>().SetBool("Active", false);
        descWindow.GetComponent<AnimationChecker>().FinishedAction = () =>
        {
            onEnded();
        };
    }

    //-----

    public void NewRecipeWindowShow(bool isMaskShow, System.Action onEnded)
    {
        newRecipeWindow.GetComponent<Animator>().SetBool("Active", true);

        if(isMaskShow)
        {
            newRecipeWindow.SetMaskActive(true);
        }

        // onEnded is tied to MiddleAction here, whereas the hide below uses FinishedAction.
        newRecipeWindow.GetComponent<AnimationChecker>().MiddleAction = () =>
        {
            onEnded();
        };
    }

    public void NewRecipeWindowHide(bool isMaskHide, System.Action onEnded)
    {
        newRecipeWindow.GetComponent<Animator>().SetBool("Active", false);

        newRecipeWindow.GetComponent<AnimationChecker>().FinishedAction = () =>
        {
            if(isMaskHide)
            {
                newRecipeWindow.SetMaskActive(false);
            }

            onEnded();
        };
    }



    /// <summary>DetailWindowで使用する、今選ばれているSweetsの情報を作る</summary>
    public void ShowDetail(int index)
    {
        // The guard goes up at once; the detail window opens only after the selection window's
        // hide animation ends and the tutorial panel wait calls back, while TargetCooking and the
        // batch size below are set immediately.
        GurdObjectShowHide(true);

        if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.DeleteTutorialPanel();
        }

        selectWindow.GetComponent<Animator>().SetBool("Active", false);

        selectWindow.GetComponent<AnimationChecker>().FinishedAction = () =>
        {
            if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
            {
                SingletonMonoBehaviour<AdventureManager>.Instance.NextTutorial();
            }

            SingleTask st = new SingleTask();

            st.Add((onEnded) =>
            {
                SingletonMonoBehaviour<AdventureManager>.Instance.WaitMakeTutorialPanel(onEnded);
            });

            st.Play(() =>
            {
                descWindow.GetComponent<Animator>().SetBool("Active", true);

                descWindow.GetComponent<AnimationChecker>().FinishedAction = () =>
                {
                    GurdObjectShowHide(false);
                };
            });
        };

        TargetCooking = TestMasterData.CookingMasterDataList[index];

        // Each opened recipe starts at batch 1, which the observer in Start turns into rate 1.0
        // when the count changes.
        CookingCount = 1;
    }

    public void HideDetail()
    {
        GurdObjectShowHide(true);

        // DetailWindowのフェードアウトのために
        descWindow.GetComponent<Animator>().SetBool("Active", false);
        descWindow.GetComponent<AnimationChecker>().FinishedAction = () =>
        {
            // Cleared only once the detail window's fade-out has ended.
            TargetCooking = null;

            selectWindow.GetComponent<Animator>().SetBool("Active", true);
            selectWindow.GetComponent<AnimationChecker>().FinishedAction = () =>
            {
                GurdObjectShowHide(false);
            };
        };
    }

    public bool CheckHaveNut()
    {
        bool isHave = true;

        TestGameData data = TestGameController.Instance.Data;

        // Needs NutList and UseNutList to share indices. Each need is the per-batch use times
        // CookingCount, rounded up: a use of 2 with batch 3 needs 6, so holding 5 returns false.
        // An empty UseNutList returns true.
        for (int i = 0; i < TargetCooking.UseNutList.Count; ++i)
        {
            // 所持数より多く使っていれば、作れない
            if (data.NutList[i] < Mathf.CeilToInt(TargetCooking.UseNutList[i] * CookingCount))
            {
                isHave = false;
                break;
            }
        }

        return isHave;
    }

    public bool CheckBagMax()
    {
        TestGameData data = TestGameController.Instance.Data;

        // True means the batch would overflow the bag: with 8 items held and a batch of 3, any
        // MAX_BAG below 11 returns true.
        if (data.CountBag() + CookingCount > TestGameData.MAX_BAG)
        {
            return true;
        }

        return false;
    }

    //-----

    public void ActCooking()
    {
        GurdObjectShowHide(true);

        if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.DeleteTutorialPanel();
        }

        // Reset so that a failed cook, which leaves null, is not mistaken for the previous result.
        resultSweets = null;

        SingleTask st = new SingleTask();

        st.Add((onEnded) =>
        {
            DescWindowHide(onEnded);
        });

        st.Add((onEnded) =>
        {
            SingletonMonoBehaviour<PauseManager>.Instance.EndPause();

            // A null result counts as failure and is passed on as isSucces.
            resultSweets = cookingManager.Cook(TargetCooking, CookingCount);

            onEnded();
        });

        st.Add((onEnded) =>
        {
            bool isSucces = resultSweets != null;

            if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
            {
                SingletonMonoBehaviour<CookingEffectManager>.Instance.StartCookingEffect(TargetCooking, CookingCount, isSucces, onEnded);
            }
            else
            {
                SingletonMonoBehaviour<CookingEffectManager>.Instance.StartCookingEffect(TargetCooking, CookingCount, isSucces, onEnded);
            }

        });

        st.Add((onEnded) =>
        {
            // In the tutorial CookingAction is handed over directly and the guard drops; otherwise
            // ReCookingStart also checks for new recipes and Hp.
            if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
            {
                SingletonMonoBehaviour<CookingEffectManager>.Instance.LastCookingEffect(onEnded, CookingAction);
                GurdObjectShowHide(false);
            }
            else
            {
                SingletonMonoBehaviour<CookingEffectManager>.Instance.LastCookingEffect(onEnded, ReCookingStart);
            }
        });

        st.Play(() =>
        {
            // チュートリアル時はすぐに閉じる
            if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
            {
                SingletonMonoBehaviour<MenuFrontUI>.Instance.ShowHideBag(false);
            }

            // キッチンチュートリアル
            if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
            {
                SingletonMonoBehaviour<AdventureManager>.Instance.NextTutorial();
            }
        });
    }

    /// <summary>
    /// True from the start of ReCookingStart until its new-recipe windows and the return to
    /// selection or the close have finished.
    /// </summary>
    public bool IsWaitDie { get; private set; }

    void ReCookingStart()
    {
        // Cook count and every recipe's rate are captured before CookingAction changes them, so
        // CheckNewRecipe can compare before and after; CookCountList is indexed by position in
        // CookingMasterDataList.
        int cookIndex = TestMasterData.CookingMasterDataList.FindIndex(x => x.ID == TargetCooking.ID);
        int preCookCount = TestGameController.Instance.Data.CookCountList[cookIndex];

        List<float> preRateList = new List<float>();
        foreach(var item in TestMasterData.CookingMasterDataList)
        {
            preRateList.Add(TestGameController.Instance.Data.GetCookingRate(item));
        }

        IsWaitDie = true;

        CookingAction();

        // Runs once, on the first frame on which no level-up is in progress, and is disposed with
        // this game object if that frame never comes.
        this.UpdateAsObservable().Where(_ => !SingletonMonoBehaviour<PatissierManager>.Instance.NowLevelUp).First().Subscribe(_ => 
        {
            List<CookingMasterData.Param> newRecipeList = CheckNewRecipe(cookIndex, preCookCount, preRateList);

            int count = 0;

            SingleTask st = new SingleTask();

            foreach (var cookingData in newRecipeList)
            {
                st.Add((onEnded) =>
                {
                    newRecipeWindow.SetItemData(cookingData, onEnded);
                });

                // The mask opens with the first window and closes with the last: with three
                // recipes it shows at window 0 and hides after window 2, and a single recipe does
                // both. The flags are copied per iteration because count keeps changing.
                bool isMaskShow = count == 0;
                st.Add((onEnded) =>
                {
                    NewRecipeWindowShow(isMaskShow, onEnded);
                });

                st.Add((onEnded) =>
                {
                    newRecipeWindow.SetQuitAction(onEnded);
                });

                bool isMaskHide = count == (newRecipeList.Count - 1);
                st.Add((onEnded) =>
                {
                    NewRecipeWindowHide(isMaskHide, onEnded);
                });

                ++count;
            }

            st.Play(() =>
            {
                // 調理した結果死んでなければ選択画面に戻る
                if (TestGameController.Instance.Data.Hp > 0)
                {
                    SelectWindowShowHide(true, false);
                }
                // 死んでしまっていたらシステムを閉じる
                else
                {
                    GurdObjectShowHide(false);
                    SingletonMonoBehaviour<MenuFrontUI>.Instance.ShowHideBag(false);
                }

                IsWaitDie = false;
            });

        }).AddTo(this.gameObject);
    }

    /// <summary>
    /// Collects recipes to announce in two passes over CookingMasterDataList, whose order the rate
    /// lists share. First come recipes triggered by the one just cooked whose TriggerCount was
    /// crossed by this cook and whose rate is now above 0: TriggerCount 5 with counts 4 before and
    /// 5 after qualifies. Second comes any other recipe whose rate went from 0 to above 0, if its
    /// trigger recipe exists and has been cooked at least TriggerCount times.
    /// </summary>
    private List<CookingMasterData.Param> CheckNewRecipe(int index,int preCookCount,List<float> preRateList)
    {
        List<CookingMasterData.Param> newRecipeList = new List<CookingMasterData.Param>();

        int newCookCount = TestGameController.Instance.Data.CookCountList[index];

        // 新しくLessが変動していたらトリガーとしてListに入れていく
        List<float> newRateList = new List<float>();
        foreach (var item in TestMasterData.CookingMasterDataList)
        {
            if(item.TriggerID == TargetCooking.ID)
            {
                if(preCookCount < item.TriggerCount && newCookCount >= item.TriggerCount)
                {
                    if(TestGameController.Instance.Data.GetCookingRate(item) > 0)
                    {
                        newRecipeList.Add(item);
                    }
                }
            }
            newRateList.Add(TestGameController.Instance.Data.GetCookingRate(item));
        }

        for(int i = 0;i < preRateList.Count;++i)
        {
            // A recipe the trigger check above has already added is not added again.
            if(preRateList[i] == 0 && newRateList[i] > 0 && !newRecipeList.Contains(TestMasterData.CookingMasterDataList[i]))
            {
                CookingMasterData.Param cookingData = TestMasterData.CookingMasterDataList[i];
                int triggerItemIndex = TestMasterData.CookingMasterDataList.FindIndex(x => x.ID == cookingData.TriggerID);

                // トリガーアイテムが無い場合はその他の要因でrateが変化しているので無視
                if (triggerItemIndex == -1)
                {
                    continue;
                }

                int cookCount = TestGameController.Instance.Data.CookCountList[triggerItemIndex];

                // 調理回数が足りていたらListに入れていく
                if (cookCount >= cookingData.TriggerCount)
                {
                    newRecipeList.Add(TestMasterData.CookingMasterDataList[i]);
                }
            }
        }

        return newRecipeList;
    }

    /// <summary>
    /// Cost, experience and bag handling run even when resultSweets is null; only a success adds to
    /// the recipe's cook count.
    /// </summary>
    void CookingAction()
    {
        // 調理をしたら所持ナッツを減らす
        cookingManager.PayCost(TargetCooking, CookingCount, TimeRate);

        // 経験値を獲得
        cookingManager.GetExp(TargetCooking, resultSweets);

        // 作ったスイーツをbagに入れる
        cookingManager.AddBag(resultSweets, TargetCooking, CookingCount);

        if (resultSweets != null)
        {
            // 調理情報を更新
            int cookIndex = TestMasterData.CookingMasterDataList.FindIndex(x => x.ID == TargetCooking.ID);
            TestGameController.Instance.Data.CookCountList[cookIndex]++;
        }
    }

    private void GurdObjectShowHide(bool isShow)
    {
        // Shown when a window change starts and hidden when it ends.
        gurdObject.SetActive(isShow);
    }

    [SerializeField]
    private GameObject gurdObject;
}
