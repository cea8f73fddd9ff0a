/// <summary>
/// Values the arena screens share.
/// </summary>
public static class ArenaUIUtil
{
    /// <summary>
    /// How many of the highest arena ranks the record shows as honours.
    /// </summary>
    public const int MaxRankingHonor = 4;
}
