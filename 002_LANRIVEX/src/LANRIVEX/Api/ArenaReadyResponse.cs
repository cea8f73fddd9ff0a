/*
 * Reply of arena/ready decoded by ApiArenaReady, with ArenaReadyResponseData under the 'response'
 * tag.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class ArenaReadyResponse : ApiResponseBase
    {
        public ArenaReadyResponse()
        {
        }

        [Belterio.Serialization.SerializeInfo("response", true)]
        public ArenaReadyResponseData Value { get; set; }
    }
}
