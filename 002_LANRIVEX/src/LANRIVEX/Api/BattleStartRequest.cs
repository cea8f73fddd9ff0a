/*
 * Request body for battle/start, naming one stage by its master stage id.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleStartRequest
    {
        public BattleStartRequest()
        {
        }

        [SerializeInfo("master_stage_id", false)]
        public int MasterStageId { get; set; }
    }
}
