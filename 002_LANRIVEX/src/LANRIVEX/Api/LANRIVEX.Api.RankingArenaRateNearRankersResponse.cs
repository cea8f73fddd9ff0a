/*
 * Reply envelope for "ranking/arena_rate/near_rankers", holding its payload under the "response"
 * key in Value.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Security;

    [Serializable]
    public class RankingArenaRateNearRankersResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public RankingArenaRateNearRankersResponseData Value { get; set; }
    }
}
