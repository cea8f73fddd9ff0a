/*
 * Request body for battle/join_room: a room id and a room code.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleJoinRoomRequest
    {
        public BattleJoinRoomRequest()
        {
        }

        [SerializeInfo("room_id", false)]
        public int RoomId { get; set; }

        [SerializeInfo("room_code", false)]
        public string RoomCodeNullable { get; set; }
        /// <summary>
        /// An untagged fallback: a null code reads as string.Empty, so callers need no null check.
        /// </summary>
        public string RoomCode { get { return RoomCodeNullable ?? string.Empty; } }
    }
}
