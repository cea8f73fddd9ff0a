using System;
using System.Collections.Generic;
using System.Linq;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// まだ結果画面を見ていないステージの結果。
    /// </summary>
    [Serializable()]
    public class UnreadStageResult
    {
        [SerializeInfo("master_stage_id", false)]
        public int MasterStageId { get; set; }

        [SerializeInfo("win", false)]
        public bool Win { get; set; }

        [SerializeInfo("reward", false)]
        public Reward Reward { get; set; }

        [SerializeInfo("mission_progresses", false)]
        public List<ActiveMasterMission> MissionProgresses { get; set; }

        [SerializeInfo("mission_rewards", false)]
        public List<MissionReward> MissionRewards { get; set; }

        /// <summary>
        /// The argument must not be null. Stage and outcome are compared; the reward payloads are
        /// the server's and are taken as they come.
        /// </summary>
        public bool EqualsValue( UnreadStageResult unreadStageResult )
        {
            return MasterStageId == unreadStageResult.MasterStageId && Win == unreadStageResult.Win;
        }
    }
}
