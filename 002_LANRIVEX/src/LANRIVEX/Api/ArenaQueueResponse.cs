/*
 * Reply of arena/queue decoded by ApiArenaQueue, with ArenaQueueResponseData under the 'response'
 * tag.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class ArenaQueueResponse : ApiResponseBase
    {
        public ArenaQueueResponse()
        {
        }

        [Belterio.Serialization.SerializeInfo("response", true)]
        public ArenaQueueResponseData Value { get; set; }
    }
}
