/*
 * Calls battle/dismiss with no request object and decodes the reply into a BattleDismissResponse,
 * whose data part declares no properties.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiBattleDismiss : ApiBase
    {
        public ApiBattleDismiss()
        {
            Url = "battle/dismiss";
        }

        public override byte[] Serialize()
        {
            // The body is null because this endpoint has no request class.
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<BattleDismissResponse>(bytes);
        }

        public BattleDismissResponse ApiResponse
        {
            get
            {
                return (BattleDismissResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
