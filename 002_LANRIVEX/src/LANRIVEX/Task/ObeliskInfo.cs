/*
 * Holds the obelisk's NPC ID and its Tier, both set by UpdateObeliskInfo.
 */
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
    /// <summary>
    /// アリーナのチームのオベリスク (NPCIDと今のティア)
    /// </summary>
    public partial class ObeliskInfo
    {
        public byte NpcID;
        public Tier Tier;
    }
}
