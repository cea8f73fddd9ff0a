/*
 * Request body for the previous top-rankers call, sending one integer limit under "limit".
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Security;

    [Serializable]
    public class RankingArenaRateTopRankersPreviousRequest
    {
        [SerializeInfo("limit", false)]
        public int Limit { get; set; }
    }
}
