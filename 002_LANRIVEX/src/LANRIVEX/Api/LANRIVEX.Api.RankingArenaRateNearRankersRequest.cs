/*
 * Request body for "ranking/arena_rate/near_rankers", sending integer upper and lower limits under
 * "upper_limit" and "lower_limit".
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Security;

    [Serializable]
    public class RankingArenaRateNearRankersRequest
    {
        [SerializeInfo("upper_limit", false)]
        public int UpperLimit { get; set; }

        [SerializeInfo("lower_limit", false)]
        public int LowerLimit { get; set; }
    }
}
