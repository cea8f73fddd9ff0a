/*
 * Payload of the login reply. It maps string keys such as "hashkey", "login_code" and
 * "friend_code" to strings. It maps three further keys to object types: a BattleStartBoss, a
 * QueueInfo and a ResponseCache.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Security;

    [Serializable]
    public class LoginResponseData
    {
        /// <summary>
        /// The five string properties come from keys that differ from the property names only in
        /// case and underscores.
        /// </summary>
        [SerializeInfo("hashkey", false)]
        public string Hashkey { get; set; }

        [SerializeInfo("confirmation_code", false)]
        public string ConfirmationCode { get; set; }

        [SerializeInfo("login_code", false)]
        public string LoginCode { get; set; }

        [SerializeInfo("friend_code", false)]
        public string FriendCode { get; set; }

        [SerializeInfo("password", false)]
        public string Password { get; set; }

        [SerializeInfo("battle_in_progress", false)]
        public BattleStartBoss BattleInProgress { get; set; }

        [SerializeInfo("arena_in_progress", false)]
        public QueueInfo ArenaInProgress { get; set; }

        [SerializeInfo("response_cache", false)]
        public ResponseCache ResponseCache { get; set; }
    }
}
