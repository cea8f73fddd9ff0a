/*
 * Request body for "jewel/sell", listing the ids of the jewels to sell under "jewel_ids".
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections.Generic;
    using System.Security;

    [Serializable]
    public class JewelSellRequest
    {
        [SerializeInfo("jewel_ids", false)]
        public List<ulong> JewelIds { get; set; }
    }
}
