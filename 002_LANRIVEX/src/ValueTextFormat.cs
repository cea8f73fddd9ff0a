/// <summary>
/// Formats of large values (gold, stones, power), with thousands separators.
/// </summary>
public static class ValueTextFormat
{
    /// <summary>
    /// For string.Format: 1234567 gives "1,234,567".
    /// </summary>
    public const string LargeValueTextFormat = "{0:#,0}";

    /// <summary>
    /// For ToString: 1234567 gives "1,234,567".
    /// </summary>
    public const string LargeValueTextToStringFormat = "#,0";
}
