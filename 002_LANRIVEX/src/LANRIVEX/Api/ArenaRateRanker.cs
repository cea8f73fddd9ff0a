/*
 * Holds one row of the arena rate ranking. The ranking, rate and rank may each come back null, and
 * each has a matching accessor that reads null as 0.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// アリーナレートランキングの一行。
    /// </summary>
    [Serializable()]
    public class ArenaRateRanker
    {
        [SerializeInfo("friend_code", false)]
        public string FriendCode { get; set; }

        [SerializeInfo("name", false)]
        public string Name { get; set; }

        [SerializeInfo("leader", false)]
        public CharacterFace Leader { get; set; }

        [SerializeInfo("ranking", false)]
        public int? RankingNullable { get; set; }

        /// <summary>
        /// A ranker with no ranking reads as 0, so here 0 means that no ranking was sent.
        /// </summary>
        public int Ranking { get { return this.RankingNullable ?? 0; } }

        [SerializeInfo("arena_rate", false)]
        public int? ArenaRateNullable { get; set; }

        public int ArenaRate { get { return this.ArenaRateNullable ?? 0; } }

        [SerializeInfo("arena_rank", false)]
        public int? ArenaRankNullable { get; set; }

        public int ArenaRank { get { return this.ArenaRankNullable ?? 0; } }
    }
}
