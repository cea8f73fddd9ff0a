/*
 * Wraps battle/match. Serialize packs the BattleMatchRequest supplied at construction. Deserialize
 * decodes the reply into a BattleMatchResponse, which carries a room id and a room_changed flag,
 * and keeps it in the inherited Response.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiBattleMatch : ApiBase
    {

        public ApiBattleMatch(BattleMatchRequest request)
        {
            Request = request;

            Url = "battle/match";
        }

        public BattleMatchRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<BattleMatchResponse>(bytes);
        }

        public BattleMatchResponse ApiResponse
        {
            get
            {
                // Casts back to the type Deserialize stored, so this has meaning only once
                // Deserialize has run.
                return (BattleMatchResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
