/*
 * Payload of the near-rankers reply: optional start and end values, a list of ArenaRateRanker
 * entries, an own ArenaRateRanker and an ArenaHistory.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections.Generic;
    using System.Security;

    [Serializable]
    public class RankingArenaRateNearRankersResponseData
    {
        // Properties
        [SerializeInfo("start_at", false)]
        public int? StartAtNullable { get; set; }

        /// <summary>
        /// Non-null view of StartAtNullable: null reads as 0 and 120 reads as 120. A missing value
        /// therefore cannot be told from 0 here; read StartAtNullable for that.
        /// </summary>
        public int StartAt
        {
            get
            {
                int? startAtNullable = this.StartAtNullable;
                if (!startAtNullable.HasValue)
                {
                    return 0;
                }
                return startAtNullable.GetValueOrDefault();
            }
        }

        [SerializeInfo("end_at", false)]
        public int? EndAtNullable { get; set; }

        /// <summary>
        /// Follows the same rule for EndAtNullable: null gives 0, and any other value is returned
        /// as stored.
        /// </summary>
        public int EndAt
        {
            get
            {
                int? endAtNullable = this.EndAtNullable;
                if (!endAtNullable.HasValue)
                {
                    return 0;
                }
                return endAtNullable.GetValueOrDefault();
            }
        }

        [SerializeInfo("rankers", false)]
        public List<ArenaRateRanker> Rankers { get; set; }

        [SerializeInfo("own", false)]
        public ArenaRateRanker Own { get; set; }

        [SerializeInfo("arena_history", false)]
        public ArenaHistory ArenaHistory { get; set; }
    }
}
