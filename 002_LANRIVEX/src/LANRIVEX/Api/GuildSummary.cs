/*
 * Carries the short form of a guild used in lists; it shares keys with Guild but gives
 * member_count instead of a member list and leaves out the information text.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// 検索・推薦・招待一覧に並ぶギルドの概要。
    /// </summary>
    [Serializable()]
    public class GuildSummary
    {
        [SerializeInfo("id", false)]
        public int Id { get; set; }

        [SerializeInfo("name", false)]
        public string Name { get; set; }

        [SerializeInfo("owner_friend_code", false)]
        public string OwnerFriendCode { get; set; }

        /// <summary>
        /// A count only; the members themselves come with Guild.
        /// </summary>
        [SerializeInfo("member_count", false)]
        public int MemberCount { get; set; }

        [SerializeInfo("recruitment", false)]
        public int Recruitment { get; set; }

        [SerializeInfo("initiation", false)]
        public int Initiation { get; set; }

        [SerializeInfo("introduction", false)]
        public string Introduction { get; set; }
    }
}
