/*
 * Wraps battle/room_list. Serialize packs the BattleRoomListRequest from the constructor, whose
 * room code and stage id may both be null. Deserialize decodes the reply into a
 * BattleRoomListResponse that lists rooms.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiBattleRoomList : ApiBase
    {
        public ApiBattleRoomList(BattleRoomListRequest request)
        {
            // Kept by reference, so edits made before Serialize is called are sent with it.
            Request = request;

            Url = "battle/room_list";
        }

        public BattleRoomListRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<BattleRoomListResponse>(bytes);
        }

        public BattleRoomListResponse ApiResponse
        {
            get
            {
                return (BattleRoomListResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
