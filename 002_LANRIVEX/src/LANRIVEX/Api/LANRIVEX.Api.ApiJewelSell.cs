/*
 * Wraps the "jewel/sell" call. The constructor stores the JewelSellRequest and the path, and
 * Serialize packs that request to MessagePack. Deserialize fills the base Response with a
 * JewelSellResponse, which ApiResponse returns typed.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Security;

    public class ApiJewelSell : ApiBase
    {
        public ApiJewelSell(JewelSellRequest request)
        {
            this.Request = request;
            this.Url = "jewel/sell";
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            base.Response = serializer.Deserialize<JewelSellResponse>(bytes);
        }

        protected override void onSetParameter(IDictionary response)
        {
        }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(this.Request);
        }

        public JewelSellResponse ApiResponse
        {
            get
            {
                // Read this only after Deserialize has run, because the getter returns whatever
                // base.Response holds at that moment.
                return (JewelSellResponse) base.Response;
            }
        }

        public JewelSellRequest Request { get; private set; }
    }
}
