/*
 * Reply of battle/result decoded by ApiBattleResult, with BattleResultResponseData under the
 * 'response' tag.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleResultResponse : ApiResponseBase
    {
        public BattleResultResponse()
        {
        }

        [Belterio.Serialization.SerializeInfo("response", true)]
        public BattleResultResponseData Value { get; set; }
    }
}
