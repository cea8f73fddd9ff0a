/*
 * Reply envelope for "mission/receive_reward", holding its payload under the "response" key in
 * Value.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Security;

    [Serializable]
    public class MissionReceiveRewardResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public MissionReceiveRewardResponseData Value { get; set; }
    }
}
