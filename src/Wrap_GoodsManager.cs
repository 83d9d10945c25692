/*
 * Fronts the goods store. ShowHide either opens the store window after the tutorial panel wait,
 * closing the bag and sub-mission views and starting a pause, or closes it and ends the pause.
 * Index selects one of 16 goods slots; GetCoin passes a coin slot to AddCoin and ReplaceGoods
 * swaps the slot with the selected bag slot, while the remaining calls forward to GoodsManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class Wrap_GoodsManager : SingletonMonoBehaviour<Wrap_GoodsManager>
{
    [SerializeField]
    private GoodsManager goodsManager;
    [SerializeField]
    private StoreWindow storeWindow;

    public void ShowHide(bool isShow,System.Action onEnded = null)
    {
        SingleTask st = new SingleTask();

        if (isShow)
        {
            // Only opening waits for the tutorial panel.
            st.Add((ended) =>
            {
                SingletonMonoBehaviour<AdventureManager>.Instance.WaitMakeTutorialPanel(ended);
            });
        }

        st.Play(() =>
        {
            if (isShow)
            {
                SingletonMonoBehaviour<MenuFrontUI>.Instance.ShowHideBag(false);
                SingletonMonoBehaviour<MenuFrontUI>.Instance.ShowHideSubMission(false);
                SingletonMonoBehaviour<PauseManager>.Instance.StartPause(null, 0.5f);
            }
            else
            {
                SingletonMonoBehaviour<PauseManager>.Instance.EndPause();
            }

            storeWindow.GetComponent<Animator>().SetBool("Active", isShow);

            // onEnded is optional and runs once the store animation finishes.
            storeWindow.GetComponent<AnimationChecker>().FinishedAction = () =>
            {
                if (onEnded != null)
                {
                    onEnded();
                }
            };

        });
    }

    public int Index { get; private set; }

    public void ChangeIndex(int addNumber)
    {
        Index = Mathf.Clamp(Index + addNumber, 0, 15);
    }

    public void AddCoin(int index)
    {
        // Adding coins is skipped while the store window is animating.
        if (storeWindow.NowAnimation)
        {
            return;
        }

        goodsManager.AddCoin(index);
    }

    public void SetAllGoods()
    {
        goodsManager.SetAllGoods();
    }

    public void MoveAllGoods()
    {
        goodsManager.MoveAllGoods();
    }

    public void Dust()
    {
        goodsManager.Dust();
    }

    public void Collect()
    {
        // 回収できたら効果音を鳴らす
        if (goodsManager.Collect())
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Coins (2)", 0, 1);
        }
    }

    public void CloseButton_OnClick()
    {
        ShowHide(false);
    }

    public void GetCoin()
    {
        SweetsData goodsData = TestGameController.Instance.Data.GoodsList[Index];
        if (goodsData.ID == TestGameData.COIN_ID)
        {
            AddCoin(Index);
        }
    }

    public void ReplaceGoods()
    {
        SweetsData goodsData = TestGameController.Instance.Data.GoodsList[Index];

        // Coin slots are never swapped out.
        if (goodsData.ID == TestGameData.COIN_ID)
        {
            return;
        }

        SweetsData bagData = TestGameController.Instance.Data.BagList[Wrap_BagManager.Instance.Index];

        // Entries are exchanged: goods slot 2 and bag slot 4 trade places, with Wrap_BagManager's
        // index choosing the bag side.
        TestGameController.Instance.Data.GoodsList[Index] = bagData;
        TestGameController.Instance.Data.BagList[Wrap_BagManager.Instance.Index] = goodsData;
    }
}
