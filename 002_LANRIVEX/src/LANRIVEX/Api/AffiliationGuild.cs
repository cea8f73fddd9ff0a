/*
 * Holds the user's guild membership, with accessors that turn the nullable id and name into plain
 * values.
 */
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

        /// <summary>
        /// 所属ギルドのID。無所属はnull。
        /// </summary>
        [SerializeInfo("id", false)]
        public int? IdNullable { get; set; }

        /// <summary>
        /// No guild reads as id 0 here and as an empty Name below, so callers need no null checks.
        /// </summary>
        public int Id { get { return this.IdNullable ?? 0; } }

        [SerializeInfo("name", false)]
        public string NameNullable { get; set; }

        public string Name { get { return this.NameNullable ?? string.Empty; } }
    }
}
