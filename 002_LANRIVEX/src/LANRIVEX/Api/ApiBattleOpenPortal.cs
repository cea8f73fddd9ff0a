/*
 * Wraps battle/open_portal. Serialize packs the BattleOpenPortalRequest from the constructor,
 * which names a stage and sets three boolean flags. Deserialize stores the decoded
 * BattleOpenPortalResponse, which carries a BattleStartInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiBattleOpenPortal : ApiBase
    {
        public ApiBattleOpenPortal(BattleOpenPortalRequest request)
        {
            // Kept by reference, so flags changed on the request before Serialize are sent in
            // their changed state.
            Request = request;

            Url = "battle/open_portal";
        }

        public BattleOpenPortalRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<BattleOpenPortalResponse>(bytes);
        }

        public BattleOpenPortalResponse ApiResponse
        {
            get
            {
                return (BattleOpenPortalResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
