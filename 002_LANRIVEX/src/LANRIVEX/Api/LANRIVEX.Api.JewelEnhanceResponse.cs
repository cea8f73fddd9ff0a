/*
 * Reply envelope for "jewel/enhance", holding its payload under "response" in Value.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Security;

    [Serializable]
    public class JewelEnhanceResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public JewelEnhanceResponseData Value { get; set; }
    }
}
