/*
 * Payload of the jewel-sell reply, which carries only a gold amount.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Security;

    [Serializable]
    public class JewelSellResponseData
    {
        [SerializeInfo("gold", false)]
        public int Gold { get; set; }
    }
}
