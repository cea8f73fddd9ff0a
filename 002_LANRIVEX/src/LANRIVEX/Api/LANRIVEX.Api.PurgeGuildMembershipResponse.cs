/*
 * Reply envelope for "guild/purge_guild_membership", holding its payload under the "response" key.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Security;

    [Serializable]
    public class PurgeGuildMembershipResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public PurgeGuildMembershipResponseData Value { get; set; }
    }
}
