/*
 * Reply envelope for "item/release_jewel"; its payload sits under the "response" key in Value.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Security;

    [Serializable]
    public class ItemReleaseJewelResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public ItemReleaseJewelResponseData Value { get; set; }
    }
}
