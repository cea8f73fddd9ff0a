/*
 * Wraps the "message/receive" call. A MessageReceiveRequest carrying message ids is stored at
 * construction, and Serialize encodes it as MessagePack. Deserialize decodes the reply into a
 * MessageReceiveResponse on the base Response for ApiResponse to return.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Security;

    public class ApiMessageReceive : ApiBase
    {
        public ApiMessageReceive(MessageReceiveRequest request)
        {
            this.Request = request;
            this.Url = "message/receive";
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            base.Response = serializer.Deserialize<MessageReceiveResponse>(bytes);
        }

        protected override void onSetParameter(IDictionary response)
        {
        }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            // Encodes whatever Request holds at call time. The setter is private, and in this
            // class only the constructor sets it.
            return serializer.Serialize(this.Request);
        }

        public MessageReceiveResponse ApiResponse
        {
            get
            {
                return (MessageReceiveResponse) base.Response;
            }
        }

        public MessageReceiveRequest Request { get; private set; }
    }
}
