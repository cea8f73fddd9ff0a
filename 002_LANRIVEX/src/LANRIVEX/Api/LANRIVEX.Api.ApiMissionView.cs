/*
 * Wraps the "mission/view" call. Serialize packs the stored MissionViewRequest into MessagePack
 * bytes, and Deserialize unpacks the reply into a MissionViewResponse, which ApiResponse reads
 * back from the base Response.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Security;

    public class ApiMissionView : ApiBase
    {
        public ApiMissionView(MissionViewRequest request)
        {
            this.Request = request;
            this.Url = "mission/view";
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            // The type decoded here and the cast in ApiResponse must stay the same, or the getter
            // throws InvalidCastException.
            base.Response = serializer.Deserialize<MissionViewResponse>(bytes);
        }

        protected override void onSetParameter(IDictionary response)
        {
        }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(this.Request);
        }

        public MissionViewResponse ApiResponse
        {
            get
            {
                return (MissionViewResponse) base.Response;
            }
        }

        public MissionViewRequest Request { get; private set; }
    }
}
