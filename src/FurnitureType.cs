using UnityEngine;

// 拠点の家具
public enum FurnitureType
{
    /// <summary>
    /// Each member's comment names the character who owns that piece of furniture.
    /// </summary>
    None = 0,
    Kitchen, // キッチン（パティシエ）
    ItemBox, // アイテムBOX（パティシエ）
    Bed, // ベッド（パティシエ）
    BookShelf, // 図書館本棚（ロボット）
    GoodsCase, // 商品棚（サラリーマン）
    Basket, // バスケット（クリーチャー）
}
