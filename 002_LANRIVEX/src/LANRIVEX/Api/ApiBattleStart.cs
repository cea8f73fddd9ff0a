/*
 * Wraps battle/start. Serialize packs the BattleStartRequest, which holds one master stage id.
 * Deserialize decodes the reply into a BattleStartResponse, whose data carries a BattleStartInfo,
 * and keeps it in the inherited Response.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiBattleStart : ApiBase
    {
        public ApiBattleStart(BattleStartRequest request)
        {
            Request = request;

            Url = "battle/start";
        }

        public BattleStartRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<BattleStartResponse>(bytes);
        }

        public BattleStartResponse ApiResponse
        {
            get
            {
                // Casts back to the type stored by Deserialize, so read it only after Deserialize
                // has run.
                return (BattleStartResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
