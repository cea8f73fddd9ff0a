/*
 * Wraps the "mission/list" call. It sends the mission types in a MissionListRequest as
 * MessagePack, then decodes the reply into a MissionListResponse held on the base Response and
 * read through ApiResponse.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Security;

    public class ApiMissionList : ApiBase
    {
        public ApiMissionList(MissionListRequest request)
        {
            this.Request = request;
            this.Url = "mission/list";
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            // Deserialize must run before ApiResponse is read, because the getter only casts what
            // this line stores.
            base.Response = serializer.Deserialize<MissionListResponse>(bytes);
        }

        protected override void onSetParameter(IDictionary response)
        {
        }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(this.Request);
        }

        public MissionListResponse ApiResponse
        {
            get
            {
                return (MissionListResponse) base.Response;
            }
        }

        public MissionListRequest Request { get; private set; }
    }
}
