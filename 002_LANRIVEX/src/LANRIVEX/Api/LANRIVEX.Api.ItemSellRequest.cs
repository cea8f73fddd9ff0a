/*
 * Request body for "item/sell", listing the ids of the items to sell under "item_ids".
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections.Generic;
    using System.Security;

    [Serializable]
    public class ItemSellRequest
    {
        [SerializeInfo("item_ids", false)]
        public List<ulong> ItemIds { get; set; }
    }
}
