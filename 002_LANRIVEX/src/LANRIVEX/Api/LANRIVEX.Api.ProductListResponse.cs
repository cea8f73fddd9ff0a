/*
 * Reply envelope for "product/list", holding its payload under the "response" key.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Security;

    [Serializable]
    public class ProductListResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public ProductListResponseData Value { get; set; }
    }
}
