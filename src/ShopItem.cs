/*
 * Shows one shop item's sprite, chosen by Index, which must be set before Start because it is read
 * only there. The item is scaled to 1.3 while the item manager's ShopItemIndex equals that Index,
 * and back to 1 otherwise.
 */
using DG.Tweening;
using GameDataEditor;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System;

public class ShopItem : MonoBehaviour
{
    #region Editor
    [SerializeField]
    private Image item;
    #endregion

    /// <summary>
    /// 自分のアイテム情報のインデックス
    /// </summary>
    public int Index { get; set; }

    private void Start()
    {
        item.sprite = TestMasterData.GetItemSprite(Index);

        gameObject
            .ObserveEveryValueChanged(_ => SingletonMonoBehaviour<Wrap_ItemManager>.Instance.ShopItemIndex)
            .Subscribe(x =>
            {
                float size = (Index == x) ? 1.3f : 1f;
                transform.localScale = new Vector3(size, size, 1f);
            })
            .AddTo(gameObject);
    }
}
