/*
 * Wraps the "item/sell" call. Serialize packs the stored ItemSellRequest into MessagePack, and
 * Deserialize unpacks the reply bytes into an ItemSellResponse kept in the base Response for
 * ApiResponse to read.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Security;

    public class ApiItemSell : ApiBase
    {
        public ApiItemSell(ItemSellRequest request)
        {
            this.Request = request;
            this.Url = "item/sell";
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            base.Response = serializer.Deserialize<ItemSellResponse>(bytes);
        }

        protected override void onSetParameter(IDictionary response)
        {
        }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(this.Request);
        }

        public ItemSellResponse ApiResponse
        {
            get
            {
                // The cast throws InvalidCastException if Response holds another type, and gives
                // null if Response is null.
                return (ItemSellResponse) base.Response;
            }
        }

        public ItemSellRequest Request { get; private set; }
    }
}
