/*
 * Wraps the "item/release_jewel" call. The constructor stores the request and the endpoint path.
 * Serialize turns the request into MessagePack bytes. Deserialize reads the reply bytes into an
 * ItemReleaseJewelResponse on the base Response, and ApiResponse returns it typed.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Security;

    public class ApiItemReleaseJewel : ApiBase
    {
        public ApiItemReleaseJewel(ItemReleaseJewelRequest request)
        {
            this.Request = request;
            this.Url = "item/release_jewel";
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            // The reply is stored untyped on the base class and ApiResponse casts it back, so the
            // type named here must match that cast.
            base.Response = serializer.Deserialize<ItemReleaseJewelResponse>(bytes);
        }

        protected override void onSetParameter(IDictionary response)
        {
        }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(this.Request);
        }

        public ItemReleaseJewelResponse ApiResponse
        {
            get
            {
                return (ItemReleaseJewelResponse) base.Response;
            }
        }

        public ItemReleaseJewelRequest Request { get; private set; }
    }
}
