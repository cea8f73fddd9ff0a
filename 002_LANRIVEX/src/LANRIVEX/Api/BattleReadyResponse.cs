/*
 * Reply of battle/ready decoded by ApiBattleReady, with BattleReadyResponseData under the
 * 'response' tag.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleReadyResponse : ApiResponseBase
    {
        public BattleReadyResponse()
        {
        }

        [Belterio.Serialization.SerializeInfo("response", true)]
        public BattleReadyResponseData Value { get; set; }
    }
}
