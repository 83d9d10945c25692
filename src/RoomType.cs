using UnityEngine;

/// <summary>
/// Rooms, where Moving stands for the state between rooms rather than a place.
/// </summary>
public enum RoomType
{
    Kitchen = 0, // 主人公キッチン
    Garden, // ゲート庭園
    MyRoom, // 主人公部屋
    Shop, // 商店・お菓子店内
    ShopFront, // 商店・お菓子店前
    Moving, // 移動中
    None,
    Restaurant,
}
