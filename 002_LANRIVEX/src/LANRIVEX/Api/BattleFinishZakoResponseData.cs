/*
 * Payload of battle/finish_zako: a room id, a master stage id and a boss flag, which read 0, 0 and
 * false when unset.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleFinishZakoResponseData
    {
        public BattleFinishZakoResponseData()
        {
        }

        [SerializeInfo("room_id", false)]
        public int RoomId { get; set; }

        [SerializeInfo("master_stage_id", false)]
        public int MasterStageId { get; set; }

        [SerializeInfo("boss", false)]
        public bool Boss { get; set; }
    }
}
