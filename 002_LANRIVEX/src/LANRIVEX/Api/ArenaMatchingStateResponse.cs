/*
 * Reply of arena/matching_state, decoded by ApiArenaMatchingState, with its data under the
 * 'response' tag.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class ArenaMatchingStateResponse : ApiResponseBase
    {
        public ArenaMatchingStateResponse()
        {
        }

        [SerializeInfo("response", true)]
        public ArenaMatchingStateResponseData Value { get; set; }
    }
}
