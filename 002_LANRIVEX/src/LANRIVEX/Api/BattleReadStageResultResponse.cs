/*
 * Reply of battle/read_stage_result, decoded by ApiBattleReadStageResult, with its data under the
 * 'response' tag.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleReadStageResultResponse : ApiResponseBase
    {
        public BattleReadStageResultResponse()
        {
        }

        [Belterio.Serialization.SerializeInfo("response", true)]
        public BattleReadStageResultResponseData Value { get; set; }
    }
}
