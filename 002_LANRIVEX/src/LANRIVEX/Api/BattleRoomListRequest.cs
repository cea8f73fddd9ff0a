/*
 * Request body for battle/room_list, whose room code and stage id are both nullable.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleRoomListRequest
    {
        public BattleRoomListRequest()
        {
        }

        [SerializeInfo("room_code", false)]
        public string RoomCodeNullable { get; set; }
        public string RoomCode { get { return RoomCodeNullable ?? string.Empty; } }

        [SerializeInfo("master_stage_id", false)]
        public int? MasterStageIdNullable { get; set; }
        /// <summary>
        /// An untagged fallback: a null id reads as 0, and any set value, such as 12, passes
        /// through unchanged.
        /// </summary>
        public int MasterStageId { get { return MasterStageIdNullable ?? 0; } }
    }
}
