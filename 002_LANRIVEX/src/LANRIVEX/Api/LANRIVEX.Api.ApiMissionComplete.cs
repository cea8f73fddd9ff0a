/*
 * Wraps the "mission/complete" call. The constructor keeps the MissionCompleteRequest and the
 * endpoint path, and Serialize turns that request into MessagePack bytes. Deserialize turns the
 * reply bytes into a MissionCompleteResponse kept in the base Response.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Security;

    public class ApiMissionComplete : ApiBase
    {
        public ApiMissionComplete(MissionCompleteRequest request)
        {
            this.Request = request;
            this.Url = "mission/complete";
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            base.Response = serializer.Deserialize<MissionCompleteResponse>(bytes);
        }

        protected override void onSetParameter(IDictionary response)
        {
        }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(this.Request);
        }

        public MissionCompleteResponse ApiResponse
        {
            get
            {
                // This is a typed view of the base Response: the cast throws if another response
                // type was stored, and gives null if none was.
                return (MissionCompleteResponse) base.Response;
            }
        }

        public MissionCompleteRequest Request { get; private set; }
    }
}
