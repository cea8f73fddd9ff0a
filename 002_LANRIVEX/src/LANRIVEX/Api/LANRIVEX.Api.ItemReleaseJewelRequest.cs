/*
 * Request body for "item/release_jewel", sending an item id under "item_id" and a socket number
 * under "socket".
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Security;

    [Serializable]
    public class ItemReleaseJewelRequest
    {
        // Properties
        [SerializeInfo("item_id", false)]
        public ulong ItemId { get; set; }

        [SerializeInfo("socket", false)]
        public int Socket { get; set; }
    }
}
