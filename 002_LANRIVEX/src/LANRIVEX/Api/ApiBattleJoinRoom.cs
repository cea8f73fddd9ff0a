/*
 * Wraps battle/join_room. Serialize packs the BattleJoinRoomRequest given to the constructor,
 * which holds a room id and an optional room code. The reply becomes a BattleJoinRoomResponse with
 * an empty data part.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiBattleJoinRoom : ApiBase
    {

        public ApiBattleJoinRoom(BattleJoinRoomRequest request)
        {
            // Stored by reference, so later edits to the request change what Serialize sends.
            Request = request;

            Url = "battle/join_room";
        }

        public BattleJoinRoomRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<BattleJoinRoomResponse>(bytes);
        }

        public BattleJoinRoomResponse ApiResponse
        {
            get
            {
                return (BattleJoinRoomResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
