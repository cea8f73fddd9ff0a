/*
 * Reply of arena/join_queue: the ApiResponseBase wrapper with its payload under the 'response'
 * tag.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class ArenaJoinQueueResponse : ApiResponseBase
    {
        public ArenaJoinQueueResponse()
        {
        }

        [Belterio.Serialization.SerializeInfo("response", true)]
        public ArenaJoinQueueResponseData Value { get; set; }
    }
}
