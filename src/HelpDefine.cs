/// <summary>
/// ヘルプの定数
/// </summary>
public static class HelpDefine
{
    /// <summary>
    /// 操作方法によらない共通のヘルプを表す名前
    /// </summary>
    public const string CommonCode = "common";
}
