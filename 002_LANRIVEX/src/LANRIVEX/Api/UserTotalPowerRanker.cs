/*
 * Holds one row of the total-power ranking, filled from keyed data.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// 総戦力ランキングの一行。
    /// </summary>
    [Serializable()]
    public class UserTotalPowerRanker
    {
        [SerializeInfo("friend_code", false)]
        public string FriendCode { get; set; }

        [SerializeInfo("name", false)]
        public string Name { get; set; }

        [SerializeInfo("total_power", false)]
        public int TotalPower { get; set; }

        [SerializeInfo("leader", false)]
        public CharacterFace Leader { get; set; }

        /// <summary>
        /// The rank may be absent from the data, so it is stored as nullable.
        /// </summary>
        [SerializeInfo("ranking", false)]
        public int? RankingNullable { get; set; }

        /// <summary>
        /// A missing rank reads as 0; for example, RankingNullable null gives Ranking 0.
        /// </summary>
        public int Ranking { get { return this.RankingNullable ?? 0; } }
    }
}
