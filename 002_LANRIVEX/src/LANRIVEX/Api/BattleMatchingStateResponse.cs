/*
 * Reply of battle/matching_state, decoded by ApiBattleMatchingState, holding its data under the
 * 'response' tag.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleMatchingStateResponse : ApiResponseBase
    {
        public BattleMatchingStateResponse()
        {
        }

        [Belterio.Serialization.SerializeInfo("response", true)]
        public BattleMatchingStateResponseData Value { get; set; }
    }
}
