/*
 * Payload of battle/match: the room id and a room_changed flag, which read 0 and false when unset.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleMatchResponseData
    {
        public BattleMatchResponseData()
        {
        }

        [Belterio.Serialization.SerializeInfo("room_id", false)]
        public int RoomId { get; set; }

        [Belterio.Serialization.SerializeInfo("room_changed", false)]
        public bool RoomChanged { get; set; }
    }
}
