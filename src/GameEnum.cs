/*
 * Declares enums shared across the game: music and sound-effect ids, input buttons and operation
 * icons, character reactions and animations, comparison and event-condition kinds, creature
 * states, door sides, item kinds, weather, language, platform and two negative sentinels.
 */
using UnityEngine;

public enum BGMList
{
    Title = 0,
    Main,
    MainEvent,
    SubEvent,
    Ending1,
    Ending2,
    Influence,
}

public enum ButtonName
{
    Top = 0,
    Bottom,
    Left,
    Right,
    Ok,
    Cancel,
    Action1,
    Action2,
}

public enum CharacterReaction
{
    None = 0,
    Joy,
    Sweat,
    BitterSmile,
    Bitter,
    Fear,
    Question,
    Surprise,
    Sleep,
    Underground,
    Escape,
    Reset,
    Positive,
    Negative,
    CreatureTouch,
    CreatureTouchReturn,
    Special1,
    Special2,
    Special3,
    Special4,
    FallDown,
    GetUp,
    Eat,
    Like,
    Dislike,
    Normal,
    Confusion,
    WaitAction,
}

/// <summary>
/// These kinds are stored in EventMasterData.Param.Compare; an unset field reads as None because
/// None is zero.
/// </summary>
public enum Compare
{
    None = 0,
    Lower,
    LowerOrEqual,
    Higher,
    HigherOrEqual,
    Equal,
}

public enum CreatureState
{
    /// <summary>
    /// Wait is 0, so a default-initialized CreatureState is Wait.
    /// </summary>
    Wait = 0,
    Move,
    MoveRoom,
    OpenDoor,
    Eat,
    ReturnHome,
    Request,
    RequestEnd,
    Unique,
    Adventure,
    Reaction,
}

public enum DoorType
{
    None = 0,
    Left,
    Right,
    Front,
    Back,
}

/// <summary>
/// Stored in EventMasterData.Param.Condition, next to that row's Value1 and Value2.
/// </summary>
public enum EventCondition
{
    None = 0,
    AllPopularity,
    RacePopularity,
    RaceInfluence,
    ElapsedDay,
    First,
    RequestFailed,
    TimeMachineLevel,
    Other,
    BuyItem,
}

public enum GetItemType
{
    None = 0,
    Sweets,
    Item,
    Nut,
}

/// <summary>
/// The order matches the columns read by Dictionary.Sheet and UIPositionMasterData.Sheet: Japanese
/// reads value1, English value2, Chinese1 value3 and Chinese2 value4.
/// </summary>
public enum LanguageType
{
    Japanese = 0,
    English,
    Chinese1,
    Chinese2,
}

public enum Operation
{
    Mouse = 0,
    Controller,
    Admin,
}

public enum OperationIcon
{
    DragDrop = 0,
    Dpad,
    Dpad_Horizontal,
    Dpad_Vertical,
    Stick_L,
    Stick_R,
    Mouse_L,
    Mouse_R,
    KeyBord_A,
    KeyBord_B,
    KeyBord_Z,
    KeyBord_X,
    KeyBord_C,
    KeyBord_V,
    KeyBord_H,
    Button_A,
    Button_B,
    Button_Y,
    Button_X,
    Button_L,
    Button_R,
    Button_Start,
}

public enum PatissierAnim
{
    None = 0,
    Bed,
    Search,
    Die,
    Walk,
}

public enum Platform
{
    PC = 0,
    Switch,
}

public enum RobotAnim
{
    None = 0,
    Warp,
    Shopping,
    Walk,
}

public enum SEList
{
    CookingStart = 0,
    HarvestStart,
    Sleep,
    Success,
    Failure,
    Result,
    StartButton,
}

public enum SalarymanAnim
{
    None = 0,
    Warp,
    Translate,
}

/// <summary>
/// Data.Weather の値
/// </summary>
public enum WEATHER
{
    /// <summary>
    /// CLEAR is 0, so a zero weather value reads as clear.
    /// </summary>
    CLEAR = 0,
    CLOUD,
    RAIN,
    STORM,
}

public enum PointId
{
    Mouse = -1,
}

/// <summary>
/// CreatureData.EventID と比べる値 (None はイベントなし)
/// </summary>
public enum MissionType
{
    None = -1,
}
