/*
 * Payload of the mission-list reply: the ActiveMasterMission entries read from
 * "active_master_missions".
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections.Generic;
    using System.Security;

    [Serializable]
    public class MissionListResponseData
    {
        [SerializeInfo("active_master_missions", false)]
        public List<ActiveMasterMission> ActiveMasterMissions { get; set; }
    }
}
