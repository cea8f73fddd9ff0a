/*
 * Polls battle/matching_state with no request object and decodes the reply into a
 * BattleMatchingStateResponse. Its data lists the room, its stage, a boss flag and the room
 * members.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiBattleMatchingState : ApiBase
    {
        public ApiBattleMatchingState()
        {
            Url = "battle/matching_state";
        }

        public override byte[] Serialize()
        {
            // The body is null because this endpoint takes no request class.
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<BattleMatchingStateResponse>(bytes);
        }

        public BattleMatchingStateResponse ApiResponse
        {
            get
            {
                return (BattleMatchingStateResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
