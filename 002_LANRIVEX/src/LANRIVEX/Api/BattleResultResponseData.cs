/*
 * Payload of battle/result: a Reward, a list of MissionReward entries and a list of
 * ActiveMasterMission progress entries.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleResultResponseData
    {
        public BattleResultResponseData()
        {
        }

        [SerializeInfo("reward", false)]
        public Reward Reward { get; set; }

        /// <summary>
        /// Both lists are null unless deserialization fills them.
        /// </summary>
        [SerializeInfo("mission_rewards", false)]
        public List<MissionReward> MissionRewards { get; set; }

        [SerializeInfo("mission_progresses", false)]
        public List<ActiveMasterMission> MissionProgresses { get; set; }
    }
}
