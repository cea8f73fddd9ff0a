/*
 * Sends a BattleReadyRequest, which is a single ready flag, to battle/ready and decodes the reply
 * into a BattleReadyResponse whose data part is empty. The request is kept from construction until
 * Serialize packs it.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiBattleReady : ApiBase
    {
        public ApiBattleReady(BattleReadyRequest request)
        {
            Request = request;

            Url = "battle/ready";
        }

        public BattleReadyRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            // Overwrites the inherited Response, so only the latest decoded reply is kept.
            Response = serializer.Deserialize<BattleReadyResponse>(bytes);
        }

        public BattleReadyResponse ApiResponse
        {
            get
            {
                return (BattleReadyResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
