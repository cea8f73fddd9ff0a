/*
 * Calls battle/give_up_zako with no request object and decodes the reply into a
 * BattleGiveUpZakoResponse, whose data class has no properties. ApiResponse returns that object by
 * casting the Response set in Deserialize.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiBattleGiveUpZako : ApiBase
    {
        public ApiBattleGiveUpZako()
        {
            Url = "battle/give_up_zako";
        }

        public override byte[] Serialize()
        {
            // No request data is sent for this call, so the body is null.
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<BattleGiveUpZakoResponse>(bytes);
        }

        public BattleGiveUpZakoResponse ApiResponse
        {
            get
            {
                return (BattleGiveUpZakoResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
