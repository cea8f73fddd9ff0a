/*
 * Reply of arena/match decoded by ApiArenaMatch, with ArenaMatchResponseData under the 'response'
 * tag.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class ArenaMatchResponse : ApiResponseBase
    {
        public ArenaMatchResponse()
        {
        }

        [Belterio.Serialization.SerializeInfo("response", true)]
        public ArenaMatchResponseData Value { get; set; }
    }
}
