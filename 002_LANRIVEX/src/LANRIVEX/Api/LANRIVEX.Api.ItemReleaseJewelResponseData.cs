/*
 * Payload of the release-jewel reply: the item read from "item" and a gold amount read from
 * "gold".
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Security;

    [Serializable]
    public class ItemReleaseJewelResponseData
    {
        [SerializeInfo("item", false)]
        public Item Item { get; set; }

        [SerializeInfo("gold", false)]
        public int Gold { get; set; }
    }
}
