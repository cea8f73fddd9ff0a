/*
 * Payload of the reward reply, holding one AbstractItem read from "abstract_item".
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Security;

    [Serializable]
    public class MissionReceiveRewardResponseData
    {
        [SerializeInfo("abstract_item", false)]
        public AbstractItem AbstractItem { get; set; }
    }
}
