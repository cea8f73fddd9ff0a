/*
 * Fetches battle_result/unread_list with no request object. Its path prefix is battle_result/, not
 * the battle/ used by the other battle calls. The reply is decoded into a
 * BattleResultUnreadListResponse whose data wraps an optional ResponseCache.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiBattleResultUnreadList : ApiBase
    {
        public ApiBattleResultUnreadList()
        {
            Url = "battle_result/unread_list";
        }

        public override byte[] Serialize()
        {
            // The body is null because no request class exists for this call.
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<BattleResultUnreadListResponse>(bytes);
        }

        public BattleResultUnreadListResponse ApiResponse
        {
            get
            {
                return (BattleResultUnreadListResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
