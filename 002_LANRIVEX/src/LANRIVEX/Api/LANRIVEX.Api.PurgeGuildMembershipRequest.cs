/*
 * Request body for "guild/purge_guild_membership", sending one friend code string.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Security;

    [Serializable]
    public class PurgeGuildMembershipRequest
    {
        [SerializeInfo("friend_code", false)]
        public string FriendCode { get; set; }
    }
}
