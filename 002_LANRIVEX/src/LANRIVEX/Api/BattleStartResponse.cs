/*
 * Reply of battle/start decoded by ApiBattleStart, with BattleStartResponseData under the
 * 'response' tag.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleStartResponse : ApiResponseBase
    {
        public BattleStartResponse()
        {
        }

        [Belterio.Serialization.SerializeInfo("response", true)]
        public BattleStartResponseData Value { get; set; }
    }
}
