/*
 * Holds one mission the user has taken and its status, and joins it to the mission master data by
 * id. Status drives Completed and RewardReceived, while IsHide only mirrors a flag the client sets
 * after deserializing.
 */
using System;
using Belterio.Serialization;
using LANRIVEX.Tables;

namespace LANRIVEX.Api
{
    /// <summary>
    /// ユーザーが受けているミッションと、その達成状態。
    /// </summary>
    [Serializable()]
    public class ActiveMasterMission
    {
        /// <summary>
        /// The statuses run in order: in progress, cleared, then reward received. Completed is true
        /// for both of the later ones.
        /// </summary>
        public enum eSTATUS
        {
            IN_PROGRESS = 0,
            CLEARED,
            RECEIVED,
        }

        [SerializeInfo("id", false)]
        public int Id { get; set; }

        [SerializeInfo("status", false)]
        public eSTATUS Status { get; set; }

        [SerializeInfo("progress", false)]
        public MissionProgress Progress { get; set; }

        [SerializeInfo("viewed", false)]
        public bool Viewed { get; set; }

        /// <summary>
        /// 条件となるミッションの報酬をまだ受け取っていない(一覧では隠す)。クライアントで設定する。
        /// </summary>
        public bool IsConditionMissionInprogress { get; set; }

        public bool IsHide { get { return IsConditionMissionInprogress; } }

        public Mission Master
        {
            // Returns null when the master table is not loaded or has no entry for this id. The id
            // is narrowed to ushort for the lookup.
            get
            {
                Mission mission = null;
                if ( G.missionDataHolder != null )
                {
                    G.missionDataHolder.TryGetValue( (ushort)Id, out mission );
                }
                return mission;
            }
        }

        /// <summary>
        /// マスターデータにあるミッションか
        /// </summary>
        public bool IsValid { get { return Master != null; } }

        public bool Completed { get { return Status != eSTATUS.IN_PROGRESS; } }

        public bool RewardReceived { get { return Status == eSTATUS.RECEIVED; } }
    }
}
