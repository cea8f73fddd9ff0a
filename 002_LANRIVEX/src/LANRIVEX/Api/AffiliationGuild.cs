using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// ユーザーの所属ギルド。無所属ならギルド名はnull。
    /// </summary>
    [Serializable()]
    public class AffiliationGuild
    {
        [SerializeInfo("friend_code", false)]
        public string FriendCode { get; set; }

        [SerializeInfo("guild_id", false)]
        public int? GuildIdNullable { get; set; }

        [SerializeInfo("name", false)]
        public string NameNullable { get; set; }

        public string Name { get { return this.NameNullable ?? string.Empty; } }
    }
}
