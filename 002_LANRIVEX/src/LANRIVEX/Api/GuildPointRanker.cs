/*
 * Carries one guild's row in a point ranking: its id, name, points and a nullable rank.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// ギルドポイントランキングの一行。
    /// </summary>
    [Serializable()]
    public class GuildPointRanker
    {
        [SerializeInfo("id", false)]
        public int Id { get; set; }

        [SerializeInfo("name", false)]
        public string Name { get; set; }

        [SerializeInfo("point", false)]
        public int Point { get; set; }

        /// <summary>
        /// 順位。ランク外はnull。
        /// </summary>
        [SerializeInfo("ranking", false)]
        public int? RankingNullable { get; set; }

        /// <summary>
        /// Folds the null rank of an unranked guild to 0, so 0 here means the guild is out of the
        /// ranking.
        /// </summary>
        public int Ranking { get { return this.RankingNullable ?? 0; } }
    }
}
