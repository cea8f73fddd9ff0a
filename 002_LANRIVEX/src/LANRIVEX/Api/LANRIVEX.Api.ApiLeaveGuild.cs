/*
 * Wraps the "guild/leave" call, which takes no request object. Serialize returns null, and only
 * the reply is decoded, into a LeaveGuildResponse on the base Response.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Security;

    public class ApiLeaveGuild : ApiBase
    {
        public ApiLeaveGuild()
        {
            this.Url = "guild/leave";
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            base.Response = serializer.Deserialize<LeaveGuildResponse>(bytes);
        }

        protected override void onSetParameter(IDictionary response)
        {
        }

        public override byte[] Serialize()
        {
            // No body is encoded for this call, so callers get null rather than an empty array.
            return null;
        }

        public LeaveGuildResponse ApiResponse
        {
            get
            {
                return (LeaveGuildResponse) base.Response;
            }
        }
    }
}
