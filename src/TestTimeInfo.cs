/// <summary>
/// 時間帯の情報
/// </summary>
public static class TestTimeInfo
{
    /// <summary>
    /// GameTime.HourType の値
    /// </summary>
    public enum PartTypes
    {
        Morning = 0,
        Noon,
        Evening,
        Night,
    }
}
