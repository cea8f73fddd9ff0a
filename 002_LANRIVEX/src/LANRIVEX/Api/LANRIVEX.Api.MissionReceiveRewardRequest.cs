/*
 * Request body for "mission/receive_reward", naming one mission by its integer id.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Security;

    [Serializable]
    public class MissionReceiveRewardRequest
    {
        [SerializeInfo("mission_id", false)]
        public int MissionId { get; set; }
    }
}
