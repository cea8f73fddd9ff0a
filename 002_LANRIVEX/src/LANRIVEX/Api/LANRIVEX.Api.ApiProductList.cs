/*
 * Wraps the "product/list" call. Serialize encodes a ProductListRequest, which names a store type
 * and an optional category, as MessagePack. Deserialize decodes the reply into a
 * ProductListResponse on the base Response.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Security;

    public class ApiProductList : ApiBase
    {
        public ApiProductList(ProductListRequest request)
        {
            this.Request = request;
            this.Url = "product/list";
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            base.Response = serializer.Deserialize<ProductListResponse>(bytes);
        }

        protected override void onSetParameter(IDictionary response)
        {
        }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            // A new serializer is made for each call, and the Request given to the constructor is
            // what gets encoded.
            return serializer.Serialize(this.Request);
        }

        public ProductListResponse ApiResponse
        {
            get
            {
                return (ProductListResponse) base.Response;
            }
        }

        public ProductListRequest Request { get; private set; }
    }
}
