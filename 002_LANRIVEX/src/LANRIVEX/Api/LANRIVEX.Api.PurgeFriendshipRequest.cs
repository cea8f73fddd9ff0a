/*
 * Request body for "friendship/purge", sending one friend code string.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Security;

    [Serializable]
    public class PurgeFriendshipRequest
    {
        [SerializeInfo("friend_code", false)]
        public string FriendCode { get; set; }
    }
}
