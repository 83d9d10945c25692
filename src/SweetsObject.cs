/*
 * Shows one sweets slot. SetParam picks the list (bag, shop goods or storage) and the index.
 * CheckSweetsData and CheckDamage redraw from whatever that slot holds when they run, so a change
 * in the data shows only after they are called again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 鞄・棚・倉庫の一区画に置かれたお菓子の表示
/// SetParam binds the view to a slot; SweetsData always reads what that slot holds now.
/// </summary>
public class SweetsObject : MonoBehaviour
{
    public enum SweetsObjectState
    {
        BAG,
        SHOP,
        STRAGE,
    }

    public SweetsObjectState State { get; private set; }

    public int Index { get; private set; }

    [SerializeField]
    private Image image;

    [SerializeField]
    private Text countText;

    /// <summary>
    /// 結び付いている区画のお菓子
    /// </summary>
    public SweetsData SweetsData
    {
        get
        {
            TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
            switch (State)
            {
                case SweetsObjectState.BAG:
                    return data.BagList[Index];
                case SweetsObjectState.SHOP:
                    return data.GoodsList[Index];
                // Any state other than BAG and SHOP, including STRAGE, reads the storage list.
                default:
                    return data.StorageList[Index];
            }
        }
    }

    protected virtual void Awake()
    {
        if (image == null)
        {
            image = GetComponent<Image>();
        }
    }

    public void SetParam(int index, SweetsObjectState state)
    {
        Index = index;
        State = state;
    }

    /// <summary>
    /// お菓子の画像と個数を表示する
    /// </summary>
    public void CheckSweetsData()
    {
        image.sprite = TestMasterData.GetSprite(SweetsData.GetSweetSpriteName());
        if (countText != null)
        {
            countText.text = SweetsData.Count.ToString();
        }
    }

    /// <summary>
    /// 経過時間に応じて色をくすませる (KEEPTIME を過ぎたものはゴミ)
    /// </summary>
    public void CheckDamage()
    {
        float rate = SweetsData.ID == TestGameData.DUST_ID ? 1f : SweetsData.PassedTime.GetTotalHour() / SweetsData.KEEPTIME;
        // Color.Lerp clamps the rate to 0..1, so sweets past KEEPTIME and dust stay fully gray;
        // half of KEEPTIME gives a colour halfway to gray.
        image.color = Color.Lerp(Color.white, Color.gray, rate);
    }
}
