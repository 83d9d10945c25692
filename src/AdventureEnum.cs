using UnityEngine;

public enum AdventureImage
{
    None = 0,
    Sweets,
    Item,
    Creature,
    Nut,
}

/// <summary>
/// Scenario command kinds; scenario data that stores them as numbers depends on the order, so
/// append new members at the end.
/// </summary>
public enum AdventureMode
{
    None = 0,
    FadeIn, // フェードイン
    FadeOut, // フェードアウト
    CameraSet, // カメラ設定
    CharacterSet, // キャラクター設定
    CharacterReturn, // キャラクター退場
    TextSet, // セリフ設定
    TextAutoSet, // セリフオート設定
    TextThinking, // シンシンちょびちょび
    SoundSet, // サウンド設定
    RequestSet, // リクエスト投げる
    Rotation, // 回転演出
    GetItem, // アイテム獲得演出
    CharacterReaction, // キャラクターリアクション
    MakePanel, // パネル作製
    GoalSet, // ゴール演出
    ShowCreature, // クリーチャー表示演出
    HideCreature, // クリーチャー非表示演出
    WaitClick, // クリック待機
    WaitSeconds, // 待機
    StopBGM, // BGM停止
    StopSE, // SE停止
    SetImage, // イメージ表示
    EnterRoom,
    OutRoom,
    NextTutorial,
    EndTutorial,
    PlayAdvBGM,
    EndAdv,
    CommenOut,
    OpenDoor,
    FurnitureHighlight,
    FurnitureAnimation,
    MaskColor,
    ChangeWindow,
    GameClear,
    ChangeUI,
    SetArchivement,
    CheckEarlyFinish,
    DeleteAllCreature,
}


/// <summary>
/// Actor kinds used by scenario commands; the order matters if data stores them as numbers.
/// </summary>
public enum AdventureCharacter
{
    None = 0,
    Patissier, // パティシエ（主人公）
    Robot, // ロボット
    Creature, // クリーチャー
    CreatureReturnHome, // 帰宅するクリーチャー
    Salaryman, // サラリーマン
    RobotReturnHome, // 帰宅するロボット
}

/// <summary>
/// Stage slots for actors; a lower index means further back within each side.
/// </summary>
public enum AdventurePosition
{
    None = 0,
    Left0, // 左奥1
    Left1, // 左奥2
    Left2, // 左手前3
    Left3, // 左手前2
    Left4, // 左手前1
    Right0, // 右奥1
    Right1, // 右奥2
    Right2, // 右手前3
    Right3, // 右手前2
    Right4, // 右手前1
    OverScreen, // 画面外
    EatChair, // 椅子に座る
    ShopLeft, // 商店左
    ShopRight, // 商店右
}

public enum FadeMode
{
    None = 0,
    FadeIn,
    FadeInHalf,
    FadeOut,
    FadeOutHalf,
    NowFade,
    FadeInWhite,
    FadeOutWhite,
}

/// <summary>
/// Rotation axis choice, where None leaves no axis selected.
/// </summary>
public enum Axis 
{
    None = 0, 
    X, 
    Y, 
    Z 
}
