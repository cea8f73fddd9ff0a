/*
 * Calls battle/read_stage_result without a request object and decodes the reply into a
 * BattleReadStageResultResponse, whose data class declares no properties. ApiResponse casts the
 * stored Response back to it.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiBattleReadStageResult : ApiBase
    {
        public ApiBattleReadStageResult()
        {
            Url = "battle/read_stage_result";
        }

        public override byte[] Serialize()
        {
            // There is no request class here, so Serialize returns null.
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<BattleReadStageResultResponse>(bytes);
        }

        public BattleReadStageResultResponse ApiResponse
        {
            get
            {
                return (BattleReadStageResultResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
