/*
 * Carries one open battle room: its id, join code, stage, owner friend code, closing time and
 * members, each member a RoomMember with ready and sync flags.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// 募集中のバトルルーム。
    /// </summary>
    [Serializable()]
    public class Room
    {
        [SerializeInfo("id", false)]
        public int Id { get; set; }

        [SerializeInfo("code", false)]
        public string Code { get; set; }

        [SerializeInfo("master_stage_id", false)]
        public int MasterStageId { get; set; }

        /// <summary>
        /// Compares with a member's FriendCode, which is how the owner can be found among Members.
        /// </summary>
        [SerializeInfo("owner_friend_code", false)]
        public string OwnerFriendCode { get; set; }

        /// <summary>
        /// 募集の締切日時(unix time)
        /// </summary>
        [SerializeInfo("expires_at", false)]
        public int ExpiresAt { get; set; }

        [SerializeInfo("members", false)]
        public List<RoomMember> Members { get; set; }
    }
}
