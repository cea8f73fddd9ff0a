/*
 * Request body for "jewel/enhance", naming one jewel by id under "jewel_id".
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Security;

    [Serializable]
    public class JewelEnhanceRequest
    {
        [SerializeInfo("jewel_id", false)]
        public ulong JewelId { get; set; }
    }
}
