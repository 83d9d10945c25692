/// <summary>
/// 文字列の定数
/// </summary>
public static class Const
{
    /// <summary>
    /// Animator の bool パラメータ名
    /// </summary>
    public static class AnimatorBool
    {
        public const string ACTIVE = "Active";
    }

    /// <summary>
    /// Dictionary のキー
    /// </summary>
    public static class TestMasterTag
    {
        public const string COOKING_LEVEL = "COOKING_LEVEL";
    }
}
