/*
 * Wraps the "guild/purge_guild_membership" call, whose PurgeGuildMembershipRequest carries a
 * friend code. Serialize encodes that request as MessagePack, and Deserialize decodes the reply
 * into a PurgeGuildMembershipResponse on the base Response.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Security;

    public class ApiPurgeGuildMembership : ApiBase
    {
        public ApiPurgeGuildMembership(PurgeGuildMembershipRequest request)
        {
            this.Request = request;
            this.Url = "guild/purge_guild_membership";
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            // The reply is stored untyped on the base class and ApiResponse casts it back, so this
            // type and that cast must match.
            base.Response = serializer.Deserialize<PurgeGuildMembershipResponse>(bytes);
        }

        protected override void onSetParameter(IDictionary response)
        {
        }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            // A new serializer is made on each call; the instance keeps none.
            return serializer.Serialize(this.Request);
        }

        public PurgeGuildMembershipResponse ApiResponse
        {
            get
            {
                return (PurgeGuildMembershipResponse) base.Response;
            }
        }

        public PurgeGuildMembershipRequest Request { get; private set; }
    }
}
