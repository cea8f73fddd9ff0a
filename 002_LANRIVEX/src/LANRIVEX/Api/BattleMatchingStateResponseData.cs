/*
 * Payload of battle/matching_state: the room id and code, the master stage id, a boss flag and the
 * list of RoomMember entries.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleMatchingStateResponseData
    {
        public BattleMatchingStateResponseData()
        {
        }

        [SerializeInfo("room_id", false)]
        public int RoomId { get; set; }

        [SerializeInfo("room_code", false)]
        public string RoomCodeNullable { get; set; }
        /// <summary>
        /// Reads as string.Empty when the tagged code is null, so callers need no null check.
        /// </summary>
        public string RoomCode { get { return RoomCodeNullable ?? string.Empty; } }
        

        [SerializeInfo("master_stage_id", false)]
        public int MasterStageId { get; set; }

        [SerializeInfo("boss", false)]
        public bool Boss { get; set; }

        /// <summary>
        /// Null unless deserialization sets it.
        /// </summary>
        [SerializeInfo("room_members", false)]
        public List<RoomMember> RoomMembers { get; set; }
    }
}
