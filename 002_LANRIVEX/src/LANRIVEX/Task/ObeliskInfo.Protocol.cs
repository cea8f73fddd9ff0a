/*
 * Stores the latest obelisk state, copies its NPC ID and rebuilds the Tier only when the tier ID
 * changes.
 */
using LANRIVEX.Protocol;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
    public partial class ObeliskInfo
    {
        /// <summary>
        /// 最後に届いたオベリスクの状態
        /// </summary>
        public ProtocolObeliskInfo Param = new ProtocolObeliskInfo();

        public void UpdateObeliskInfo(ProtocolObeliskInfo info)
        {
            Param = info;
            NpcID = info.enemy.localNpcId;
            // If the same tierId arrives twice, the existing Tier is kept. If the stage task's
            // tier table is not loaded, Tier is left as it was.
            if (G.g_stageTask.m_tierTableParamHolder != null && (Tier == null || Tier.tier_id != info.tierId))
            {
                Tier = new Tier(G.g_stageTask.m_tierTableParamHolder, info.tierId);
            }
        }
    }
}
