/*
 * Payload of the current top-rankers reply, using the same keys as the near-rankers payload:
 * "start_at", "end_at", "rankers", "own" and "arena_history".
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections.Generic;
    using System.Security;

    [Serializable]
    public class RankingArenaRateTopRankersCurrentResponseData
    {
        // Properties
        [SerializeInfo("start_at", false)]
        public int? StartAtNullable { get; set; }

        /// <summary>
        /// Returns 0 when StartAtNullable is null and the stored value otherwise, so 0 and an
        /// absent value look alike; read StartAtNullable to tell them apart.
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
        /// Follows the same rule as StartAt: a null EndAtNullable gives 0.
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
