/*
 * Request body for battle/open_portal: the master stage id and three flags tagged published,
 * friend and guild, each false unless set.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleOpenPortalRequest
    {
        public BattleOpenPortalRequest()
        {
        }

        [SerializeInfo("master_stage_id", false)]
        public int MasterStageId { get; set; }

        [SerializeInfo("published", false)]
        public bool Published { get; set; }

        [SerializeInfo("friend", false)]
        public bool Friend { get; set; }

        [SerializeInfo("guild", false)]
        public bool Guild { get; set; }
    }
}
