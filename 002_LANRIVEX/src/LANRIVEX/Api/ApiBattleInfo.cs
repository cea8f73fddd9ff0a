/*
 * Fetches battle/info without a request object and decodes the reply into a BattleInfoResponse,
 * whose data holds a BattleStartBoss. Read ApiResponse only after Deserialize has stored the
 * reply.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiBattleInfo : ApiBase
    {
        public ApiBattleInfo()
        {
            Url = "battle/info";
        }

        public override byte[] Serialize()
        {
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            // A new serializer on each call keeps no state between calls.
            Response = serializer.Deserialize<BattleInfoResponse>(bytes);
        }

        public BattleInfoResponse ApiResponse
        {
            get
            {
                return (BattleInfoResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
