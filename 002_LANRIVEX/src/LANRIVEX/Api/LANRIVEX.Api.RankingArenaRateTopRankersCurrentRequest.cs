/*
 * Request body for the current top-rankers call, sending one integer limit under "limit".
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Security;

    [Serializable]
    public class RankingArenaRateTopRankersCurrentRequest
    {
        [SerializeInfo("limit", false)]
        public int Limit { get; set; }
    }
}
