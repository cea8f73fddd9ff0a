using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// The arena result the battle server pushes at the end of an arena battle: the rate and rank
    /// before and after it.
    /// </summary>
    [Serializable]
    public class ArenaResultResponseData
    {
        [SerializeInfo("arena_rate_before", false)]
        public int ArenaRateBefore { get; set; }

        [SerializeInfo("arena_rate_after", false)]
        public int ArenaRateAfter { get; set; }

        [SerializeInfo("arena_rank_before", false)]
        public int ArenaRankBefore { get; set; }

        [SerializeInfo("arena_rank_after", false)]
        public int ArenaRankAfter { get; set; }
    }

    [Serializable]
    public class ArenaResultResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public ArenaResultResponseData Value { get; set; }
    }
}
