/*
 * Describes the state of one arena queue: its code, arena, owner and group, whether others can
 * join, whether the members are locked in, the auto lock-in time, the member lists of both teams,
 * and a host address and port.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// アリーナの待機列(部屋)の状態。
    /// </summary>
    [Serializable()]
    public class QueueInfo
    {
        [SerializeInfo("code", false)]
        public string Code { get; set; }

        [SerializeInfo("master_arena_id", false)]
        public int MasterArenaId { get; set; }

        [SerializeInfo("owner_friend_code", false)]
        public string OwnerFriendCode { get; set; }

        [SerializeInfo("group_id", false)]
        public int GroupId { get; set; }

        [SerializeInfo("joinable", false)]
        public bool Joinable { get; set; }

        [SerializeInfo("locked_in", false)]
        public bool LockedIn { get; set; }

        /// <summary>
        /// 自動でメンバーが確定する日時(unix time)
        /// </summary>
        [SerializeInfo("auto_lock_in_at", false)]
        public int AutoLockInAt { get; set; }

        /// <summary>
        /// Sent as its own key, separate from Members, so it need not equal Members.Count.
        /// </summary>
        [SerializeInfo("total_member", false)]
        public int TotalMember { get; set; }

        [SerializeInfo("members", false)]
        public List<ArenaMember> Members { get; set; }

        /// <summary>
        /// 対戦相手のチーム
        /// </summary>
        [SerializeInfo("others", false)]
        public List<ArenaMember> Others { get; set; }

        /// <summary>
        /// The host string and the int port as the server sent them; nothing here parses or checks
        /// them.
        /// </summary>
        [SerializeInfo("ip_address", false)]
        public string IpAddress { get; set; }

        [SerializeInfo("port", false)]
        public int Port { get; set; }
    }
}
