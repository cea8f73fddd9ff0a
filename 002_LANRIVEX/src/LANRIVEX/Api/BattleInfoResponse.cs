/*
 * Reply of battle/info decoded by ApiBattleInfo, with BattleInfoResponseData under the 'response'
 * tag.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleInfoResponse : ApiResponseBase
    {
        public BattleInfoResponse()
        {
        }

        [Belterio.Serialization.SerializeInfo("response", true)]
        public BattleInfoResponseData Value { get; set; }
    }
}
