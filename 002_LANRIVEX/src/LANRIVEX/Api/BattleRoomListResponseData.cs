/*
 * Payload of battle/room_list: the Room list tagged 'rooms', which is null unless deserialization
 * fills it.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleRoomListResponseData
    {
        public BattleRoomListResponseData()
        {
        }

        [Belterio.Serialization.SerializeInfo("rooms", false)]
        public List<Room> Rooms { get; set; }
    }
}
