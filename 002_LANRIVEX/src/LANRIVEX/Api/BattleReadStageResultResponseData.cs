/*
 * Payload of battle/read_stage_result, which declares no properties.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleReadStageResultResponseData
    {
        public BattleReadStageResultResponseData()
        {
        }
    }
}
