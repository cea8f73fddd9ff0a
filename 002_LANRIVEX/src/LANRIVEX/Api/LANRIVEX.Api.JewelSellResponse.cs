/*
 * Reply envelope for "jewel/sell", holding its payload under the "response" key.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Security;

    [Serializable]
    public class JewelSellResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public JewelSellResponseData Value { get; set; }
    }
}
