/*
 * Holds one user waiting in an arena queue as the server lists them: identity, strength, arena
 * standing, team slot, ready flag and leader face. The class has no logic.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// アリーナの待機列にいるユーザー。
    /// </summary>
    [Serializable()]
    public class ArenaMember
    {
        [SerializeInfo("friend_code", false)]
        public string FriendCode { get; set; }

        [SerializeInfo("name", false)]
        public string Name { get; set; }

        [SerializeInfo("level", false)]
        public int Level { get; set; }

        [SerializeInfo("total_power", false)]
        public int TotalPower { get; set; }

        /// <summary>
        /// Read as a plain int, unlike the nullable id in AffiliationGuild.
        /// </summary>
        [SerializeInfo("guild_id", false)]
        public int GuildId { get; set; }

        [SerializeInfo("arena_rank", false)]
        public int ArenaRank { get; set; }

        [SerializeInfo("arena_rate", false)]
        public int ArenaRate { get; set; }

        /// <summary>
        /// A team number that groups the queued members. Its values come from the server.
        /// </summary>
        [SerializeInfo("team", false)]
        public int Team { get; set; }

        /// <summary>
        /// Whether this member has marked themselves ready.
        /// </summary>
        [SerializeInfo("ready", false)]
        public bool Ready { get; set; }

        [SerializeInfo("leader", false)]
        public CharacterFace Leader { get; set; }
    }
}
