/*
 * Reply of battle/match decoded by ApiBattleMatch, with BattleMatchResponseData under the
 * 'response' tag.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleMatchResponse : ApiResponseBase
    {
        public BattleMatchResponse()
        {
        }

        [Belterio.Serialization.SerializeInfo("response", true)]
        public BattleMatchResponseData Value { get; set; }
    }
}
