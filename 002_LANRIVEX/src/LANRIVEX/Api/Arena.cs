namespace LANRIVEX.Api
{
    /// <summary>
    /// アリーナの定義値。
    /// </summary>
    public class Arena
    {
        /// <summary>
        /// マッチングの種類。フリーマッチか、部屋(ポータル)を開くか。
        /// </summary>
        public enum MatchingType
        {
            Free,
            Portal,
        }
    }
}
