/*
 * Fills the cooking-selection panel for the recipe currently chosen in Wrap_CookingManager. The
 * panel shows the name, the sweets image, icons for the required nuts and cookware, cooking time,
 * success rate, price and a remark. Four ObserveEveryValueChanged watchers poll the manager's
 * TargetCooking and TimeRate and the player data's CookingLv and Hp each frame, and each one
 * redraws only the parts that value affects. The remark is a red warning for the first blocking
 * condition that holds, or otherwise a difficulty hint based on the success rate.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Collections.Generic;

/// <summary>
/// お菓子作成選択UI
/// </summary>
public class UI_Cook : MonoBehaviour {

    /// <summary>食材画像</summary>
    [SerializeField]
    private List<Image> nutList = new List<Image>();

    /// <summary>調理器具画像</summary>
    [SerializeField]
    private List<Image> cookwareList = new List<Image>();

    /// <summary>商品名テキスト</summary>
    [SerializeField]
    private SwitchingText itemName;

    /// <summary>お菓子画像</summary>
    [SerializeField]
    private Image sweetsImage;

    /// <summary>調理時間テキスト</summary>
    [SerializeField]
    private SwitchingText cookTime;

    /// <summary>成功率テキスト</summary>
    [SerializeField]
    private SwitchingText cookRate;

    /// <summary>価値テキスト</summary>
    [SerializeField]
    private SwitchingText value;

    /// <summary>セリフ</summary>
    [SerializeField]
    private SwitchingText serif;

    void Start()
    {
        // 調理対象が変わったときの処理
        this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<Wrap_CookingManager>.Instance.TargetCooking).Subscribe(x =>
        {
            // A null recipe, or one with ID 0, is skipped, leaving the panel as it was last drawn.
            if (x == null) return;

            if (x.ID != 0)
            {
                // Built from the recipe to supply the display name and the sprite ID.
                SweetsData data = new SweetsData(x, 1);

                // 画像とテキストを更新
                SetName(data);
                SetSweets(data);
                SetNut(x);
                SetCookware(x);
                SetTimeAndRate();
                SetValue(x);
                SetSerif();
            }
        }).AddTo(this.gameObject);
        

        //調理器具、調理場所の省略
        this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<Wrap_CookingManager>.Instance.TimeRate).Subscribe(x =>
        {
            SetTimeAndRate();

            SetNumberText();

            SetSerif();
        }).AddTo(this.gameObject);


        //調理スキルの習得
        this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.CookingLv).Subscribe(x =>
        {
            SetTimeAndRate();

            SetSerif();
        }).AddTo(this.gameObject);


        //体力の変更
        this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.Hp).Subscribe(x =>
        {
            SetSerif();
        }).AddTo(this.gameObject);
    }

    private void SetName(SweetsData data)
    {
        itemName.text = data.Name;
    }

    private void SetSweets(SweetsData data)
    {
        sweetsImage.sprite = TestMasterData.GetSweetsSprite(data.ID);
    }

    private void SetNut(CookingMasterData.Param cookingData)
    {
        // 一旦すべて非表示にする
        foreach (var nut in nutList)
        {
            nut.color = new Color(1f, 1f, 1f, 0f);
        }

        // Icons are packed from the front, because count only advances for nut types with a
        // positive amount. With UseNutList {0, 2, 0, 1}, types 1 and 3 fill nutList[0] and
        // nutList[1], and the rest stay transparent. nutList needs at least as many entries as the
        // recipe uses nut types.
        int count = 0;
        for (int nutType = 0; nutType < cookingData.UseNutList.Count; nutType++)
        {
            if (cookingData.UseNutList[nutType] > 0)
            {
                // ここで食材画像を取得
                nutList[count].sprite = AddMasterData.GetNutSprite(nutType);
                nutList[count].color = new Color(1f, 1f, 1f, 1f);
                count++;
            }
        }

        foreach (var nut in nutList)
        {
            SwitchingText text = nut.GetComponentInChildren<SwitchingText>();
            if (text != null)
            {
                Color col = text.color;
                // Each amount label takes the visibility of its icon, so labels under unused slots
                // are hidden.
                col.a = (nut.color.a == 0) ? 0 : 1;
                text.color = col;
            }
        }

        // Runs after the icons are assigned so the labels of the filled slots receive their
        // amounts.
        SetNumberText();
    }

    private void SetCookware(CookingMasterData.Param cookingData)
    {
        // 一旦すべて非表示にする
        foreach (var cook in cookwareList)
        {
            cook.color = new Color(1f, 1f, 1f, 0f);
        }

        int count = 0;
        for (int cookwareType = 0; cookwareType < cookingData.UseCookwareList.Count; cookwareType++)
        {
            // Uses the same packing as the nuts: cookware with a count of 1 or more fill
            // cookwareList from index 0.
            if (cookingData.UseCookwareList[cookwareType] >= 1)
            {
                // ここで調理器具画像を取得
                cookwareList[count].sprite = AddMasterData.GetCookwareSprite(cookwareType);
                cookwareList[count].color = new Color(1f, 1f, 1f, 1f);
                count++;
            }
        }
    }

    private void SetTimeAndRate()
    {
        CookingMasterData.Param cookingData = SingletonMonoBehaviour<Wrap_CookingManager>.Instance.TargetCooking;

        if (cookingData == null) return;

        // The base time from the player data is multiplied by TimeRate and truncated to int, e.g.
        // 120 × 0.5 gives 60. The rate is shown as a rounded percentage, e.g. 0.873 gives 87.
        int time = (int)(SingletonMonoBehaviour<TestGameController>.Instance.Data.GetCookingTime(cookingData) * SingletonMonoBehaviour<Wrap_CookingManager>.Instance.TimeRate);
        cookTime.Format("COOKING_TIME", time);
        cookRate.Format("COOKING_RATE", Mathf.RoundToInt(SingletonMonoBehaviour<TestGameController>.Instance.Data.GetCookingRate(cookingData) * 100));
    }

    private void SetNumberText()
    {
        int num = SingletonMonoBehaviour<Wrap_CookingManager>.Instance.CookingCount;
        SwitchingText text = sweetsImage.GetComponentInChildren<SwitchingText>();
        text.Format("COOKING_NUMBER", num);

        CookingMasterData.Param cookingData = SingletonMonoBehaviour<Wrap_CookingManager>.Instance.TargetCooking;

        // The count label is set even when no recipe is chosen; only the nut labels need one.
        if (cookingData == null) return;

        int count = 0;
        for (int nutType = 0; nutType < cookingData.UseNutList.Count; nutType++)
        {
            if (cookingData.UseNutList[nutType] > 0)
            {
                SwitchingText nutText = nutList[count].GetComponentInChildren<SwitchingText>();
                // Shows the per-item amount times the cooking count, rounded up, e.g. 2 per item ×
                // 3 = 6. It walks UseNutList with the same packing as SetNut, so each amount lands
                // under the icon of its nut.
                nutText.Format("COOKING_NUMBER", Mathf.CeilToInt(cookingData.UseNutList[nutType] * num));
                count++;
            }
        }
    }

    private void SetValue(CookingMasterData.Param cookingData)
    {
        value.text = cookingData.Price.ToString();
    }

    private void SetSerif()
    {
        CookingMasterData.Param cookingData = SingletonMonoBehaviour<Wrap_CookingManager>.Instance.TargetCooking;

        if (cookingData == null) return;

        int userHp = SingletonMonoBehaviour<TestGameController>.Instance.Data.Hp;
        // The checks run in order and only the first that holds is shown: Hp not above Cost, then
        // a full bag, then missing nuts. For example, Cost 10 with Hp 10 already counts as
        // impossible.
        if(cookingData.Cost >= userHp)
        {
            serif.Format("COOKING_IMPOSSIBLE", string.Empty);
            serif.color = Color.red;
        }
        else if(SingletonMonoBehaviour<Wrap_CookingManager>.Instance.CheckBagMax())
        {
            serif.Format("COOKING_BAG_MAX", string.Empty);
            serif.color = Color.red;
        }
        else if(!SingletonMonoBehaviour<Wrap_CookingManager>.Instance.CheckHaveNut())
        {
            serif.Format("COOKING_NOT_NUT", string.Empty);
            serif.color = Color.red;
        }
        else
        {
            SetRateSerif(cookingData);
        }

    }

    private void SetRateSerif(CookingMasterData.Param cookingData)
    {
        float rate = SingletonMonoBehaviour<TestGameController>.Instance.Data.GetCookingRate(cookingData);
        // The rate bands are: 0.9 and up easy, 0.4 to below 0.9 normal, 0.1 to below 0.4
        // difficult, and below 0.1 hard. For example, 0.55 gives normal.
        if(rate >= 0.9f)
        {
            serif.Format("COOKING_EASY", string.Empty);
        }
        else if(rate < 0.9f && rate >= 0.4f)
        {
            serif.Format("COOKING_NORMAL", string.Empty);
        }
        else if (rate < 0.4f && rate >= 0.1f)
        {
            serif.Format("COOKING_DIFFICULT", string.Empty);
        }
        else if (rate < 0.1f)
        {
            serif.Format("COOKING_HARD", string.Empty);
        }

        // Resets the remark to dark grey, since the warnings in SetSerif leave it red.
        serif.color = new Color(0.1960f, 0.1960f, 0.1960f, 1f);
    }
}
