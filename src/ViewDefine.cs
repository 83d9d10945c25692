/// <summary>
/// 画面の名前 (ヘルプのプレハブ名に使う)
/// </summary>
public static class ViewDefine
{
    public const string COOKING_SELECT = "cookingselect";
    public const string COOKING_DESC = "cookingdesc";
}
