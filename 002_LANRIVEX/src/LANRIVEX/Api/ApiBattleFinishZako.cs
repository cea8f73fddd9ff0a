/*
 * Calls battle/finish_zako without a request object and reads the reply into a
 * BattleFinishZakoResponse, whose data gives a room id, a master stage id and a boss flag.
 * ApiResponse casts the stored Response back.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiBattleFinishZako : ApiBase
    {
        public ApiBattleFinishZako()
        {
            Url = "battle/finish_zako";
        }

        public override byte[] Serialize()
        {
            // Returns null, not an empty array.
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<BattleFinishZakoResponse>(bytes);
        }

        public BattleFinishZakoResponse ApiResponse
        {
            get
            {
                return (BattleFinishZakoResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
