/*
 * Wraps the "product/validate" call. The constructor stores a ProductValidateRequest holding a
 * product code and version, and Serialize packs it into MessagePack. Deserialize unpacks the reply
 * into a ProductValidateResponse held on the base Response.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Security;

    public class ApiProductValidate : ApiBase
    {
        public ApiProductValidate(ProductValidateRequest request)
        {
            this.Request = request;
            this.Url = "product/validate";
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            base.Response = serializer.Deserialize<ProductValidateResponse>(bytes);
        }

        protected override void onSetParameter(IDictionary response)
        {
        }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(this.Request);
        }

        public ProductValidateResponse ApiResponse
        {
            get
            {
                // Returns the decoded reply typed. The cast throws if the base Response holds
                // another type, and gives null if it is null.
                return (ProductValidateResponse) base.Response;
            }
        }

        public ProductValidateRequest Request { get; private set; }
    }
}
