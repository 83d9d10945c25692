/*
 * Shows a reward popup with one item image and a "GET_ITEM" count. The popup closes through
 * EventRewardManager on the first click or button press made while it is foremost.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class EventRewardWindow : MonoBehaviour
{
    [SerializeField]
    private GameObject viewTop;
    [SerializeField]
    private Image image;
    [SerializeField]
    private SwitchingText text;

    /// <summary>
    /// 自分自身のUIであるか。
    /// </summary>
    /// <value>The is foremost.</value>
    private bool isForemost { get { return viewTop.activeSelf && (UIManager.Instance.GetForemostObj() == viewTop); } }

    //----------------------------------------------------- Public.
    public void ShowHide(bool isShow)
    {
        viewTop.SetActive(isShow);
        if (isShow)
        {
            // 入力を監視。
            this.UpdateAsObservable()
                .Where(_ => isForemost && (Input.GetMouseButtonDown(0) || InputManager.AnyButton()))
                .First()
                .Subscribe(_ => EventRewardManager.Instance.ShowHide(false))
                .AddTo(this.gameObject);

        }
    }

    /// <summary>
    /// 画像を指定する。
    /// </summary>
    /// <param name="getItemType"></param>
    /// <param name="indexList"></param>
    /// <param name="numberList"></param>
    public void SetData(GetItemType getItemType, List<int> indexList, List<int> numberList)
    {
        // An entry is skipped when numberList has no matching element, the index is negative, or
        // the count is zero. Each accepted entry overwrites the image and text, so the last
        // accepted one is shown. Example: indexList [3, 5] with numberList [2, 0] shows item 3
        // with count 2.
        for (int i = 0; i < indexList.Count; ++i)
        {
            if (numberList.Count > i
                && 0 <= indexList[i] && 0 < numberList[i])
            {
                switch (getItemType)
                {
                    case GetItemType.Sweets:
                        // Sweets are looked up by list position and their sprite is then fetched
                        // by the entry's ID; nuts use the index directly.
                        CookingMasterData.Param cd = TestMasterData.CookingMasterDataList[indexList[i]];
                        if (null != cd)
                        {
                            image.sprite = TestMasterData.GetSweetsSprite(cd.ID);
                        }
                        break;
                    case GetItemType.Nut:
                        image.sprite = AddMasterData.GetNutSprite(indexList[i]);
                        break;
                }
                text.Format("GET_ITEM", numberList[i]);
            }
        }
    }
}
