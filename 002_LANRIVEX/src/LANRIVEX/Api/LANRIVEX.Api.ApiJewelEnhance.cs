/*
 * Wraps the "jewel/enhance" call, pairing a JewelEnhanceRequest with its JewelEnhanceResponse.
 * Serialize encodes the request as MessagePack, and Deserialize decodes the reply into the base
 * Response, which is read back through ApiResponse.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Security;

    public class ApiJewelEnhance : ApiBase
    {
        public ApiJewelEnhance(JewelEnhanceRequest request)
        {
            this.Request = request;
            this.Url = "jewel/enhance";
        }

        public override void Deserialize(byte[] bytes)
        {
            // A new serializer is built on each call; the instance does not keep one.
            MsgPackSerializer serializer = new MsgPackSerializer();
            base.Response = serializer.Deserialize<JewelEnhanceResponse>(bytes);
        }

        /// <summary>
        /// This override is empty, so nothing from the dictionary is applied.
        /// </summary>
        protected override void onSetParameter(IDictionary response)
        {
        }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(this.Request);
        }

        public JewelEnhanceResponse ApiResponse
        {
            get
            {
                return (JewelEnhanceResponse) base.Response;
            }
        }

        public JewelEnhanceRequest Request { get; private set; }
    }
}
