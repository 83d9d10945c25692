/*
 * Drives one cooking option row, chosen by sibling index. Start fills in the name, price, image
 * and needed-nut icons from the cooking master data. It then subscribes to game data values so
 * that the buttons, name colour, success rate and cooking time refresh when those values change.
 * The three buttons cook 1, 3 or 6 batches and pass the row index and count to the cooking
 * manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class UI_CookCommand : MonoBehaviour
{
    public int Index = 0;

    [SerializeField]
    private Text Name;
    [SerializeField]
    private Text Time;
    [SerializeField]
    private Text Rate;
    [SerializeField]
    private Text Price;
    [SerializeField]
    private Image Image;

    public List<Button> ButtonList = new List<Button>();
    public List<Image> NutImageList = new List<Image>();

    void Awake()
    {
        // Sibling order must match the order of the cooking master data list, since this index
        // reads that list.
        Index = this.transform.GetSiblingIndex();
    }

    void Start()
    {
        CookingMasterData.Param c = TestMasterData.CookingMasterDataList[Index];

        Name.text = c.Name;
        Price.text = "" + c.Price + "金";

        Image.sprite = TestMasterData.GetSweetsSprite(c.ID);

        CookingMasterData.Param cookingData = TestMasterData.CookingMasterDataList[Index];

        // Assumes at least ten entries in both NutImageList and UseNutList; an icon shows only
        // when that nut is needed.
        for (int i = 0; i < 10; ++i)
        {
            NutImageList[i].gameObject.SetActive(cookingData.UseNutList[i] > 0);
        }

        // Button states are recomputed when the bag count or the total game hour changes.
        this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.CountBag()).Subscribe(x =>
        {
            CheckInteractable();
        }).AddTo(gameObject);

        this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.GetTotalHour()).Subscribe(x =>
        {
            CheckInteractable();
        }).AddTo(gameObject);

        this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.Hp).Subscribe(x =>
        {
            // The name turns red when the cost equals or exceeds the current Hp; for example, a
            // cost of 5 with Hp 5 shows red.
            if(cookingData.Cost >= SingletonMonoBehaviour<TestGameController>.Instance.Data.Hp)
            {
                Name.color = Color.red;
            }
            else
            {
                Name.color = Color.black;
            }
        }).AddTo(gameObject);

        this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.CookingLv).Subscribe(x =>
        {
            // Shows the rate as a rounded percentage, so a rate of 0.456 reads 46%.
            Rate.text = "" + Mathf.RoundToInt(SingletonMonoBehaviour<TestGameController>.Instance.Data.GetCookingRate(cookingData) * 100) + "%";
        }).AddTo(gameObject);

        this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.ItemList.Count).Subscribe(x =>
        {
            int t = SingletonMonoBehaviour<TestGameController>.Instance.Data.GetCookingTime(cookingData);
            Time.text = "" + t + "分";
        }).AddTo(gameObject);
    }

    void CheckInteractable()
    {
        TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        CookingMasterData.Param param = TestMasterData.CookingMasterDataList[Index];

        // Button i stands for n batches (1, 3 or 6). It is disabled if n more would pass MAX_BAG;
        // for example, a bag count of 5 with MAX_BAG 10 disables the 6 button. Otherwise it needs
        // NutList[j] to be at least UseNutList[j] times n for every j.
        for (int i=0;i< 3;++i)
        {
            float n = 1f;
            if (i == 1)
            {
                n = 3f;
            }
            else if (i == 2)
            {
                n = 6f;
            }

            if (data.CountBag() + n > TestGameData.MAX_BAG)
            {
                ButtonList[i].interactable = false;
            }
            else
            {
                bool isHave = true;
                for( int j=0;j< param.UseNutList.Count;++j)
                {
                    if( data.NutList[j]< param.UseNutList[j] * n )
                    {
                        isHave = false;
                        break;
                    }
                }

                ButtonList[i].interactable = isHave;
            }
        }
    }


    public void ActCooking()
    {
        SingletonMonoBehaviour<CookingManager>.Instance.ActCooking(Index, 1);
    }

    public void ActCooking2( int num )
    {
        SingletonMonoBehaviour<CookingManager>.Instance.ActCooking(Index, num);
    }
}
