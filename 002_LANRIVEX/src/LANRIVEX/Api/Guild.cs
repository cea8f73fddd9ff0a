/*
 * Carries the full details of one guild: id, name, owner friend code, recruitment and initiation
 * settings as ints, notice and introduction texts, and every member as a Friend.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// ギルドの詳細。メンバー一覧を持つ。
    /// </summary>
    [Serializable()]
    public class Guild
    {
        [SerializeInfo("id", false)]
        public int Id { get; set; }

        [SerializeInfo("name", false)]
        public string Name { get; set; }

        [SerializeInfo("owner_friend_code", false)]
        public string OwnerFriendCode { get; set; }

        [SerializeInfo("recruitment", false)]
        public int Recruitment { get; set; }

        [SerializeInfo("initiation", false)]
        public int Initiation { get; set; }

        [SerializeInfo("information", false)]
        public string Information { get; set; }

        [SerializeInfo("introduction", false)]
        public string Introduction { get; set; }

        /// <summary>
        /// Members reuse Friend, so each one carries level, power, arena rank and login time;
        /// GuildSummary gives only a count in its place.
        /// </summary>
        [SerializeInfo("members", false)]
        public List<Friend> Members { get; set; }
    }
}
