/*
 * Payload of the jewel-enhance reply: a boolean result, a cost and a gold amount, each read from
 * the key of the same name.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Security;

    [Serializable]
    public class JewelEnhanceResponseData
    {
        [SerializeInfo("result", false)]
        public bool Result { get; set; }

        [SerializeInfo("cost", false)]
        public int Cost { get; set; }

        [SerializeInfo("gold", false)]
        public int Gold { get; set; }
    }
}
