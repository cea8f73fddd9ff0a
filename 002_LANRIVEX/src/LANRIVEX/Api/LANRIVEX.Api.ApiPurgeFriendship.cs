/*
 * Wraps the "friendship/purge" call. Serialize encodes a PurgeFriendshipRequest carrying a friend
 * code as MessagePack, and Deserialize decodes the reply into a PurgeFriendshipResponse stored on
 * the base Response for ApiResponse.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Security;

    public class ApiPurgeFriendship : ApiBase
    {
        public ApiPurgeFriendship(PurgeFriendshipRequest request)
        {
            this.Request = request;
            this.Url = "friendship/purge";
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            base.Response = serializer.Deserialize<PurgeFriendshipResponse>(bytes);
        }

        /// <summary>
        /// This override is empty, so no values from the dictionary are applied to this call.
        /// </summary>
        protected override void onSetParameter(IDictionary response)
        {
        }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(this.Request);
        }

        public PurgeFriendshipResponse ApiResponse
        {
            get
            {
                // This getter only casts; no decoding happens here.
                return (PurgeFriendshipResponse) base.Response;
            }
        }

        public PurgeFriendshipRequest Request { get; private set; }
    }
}
