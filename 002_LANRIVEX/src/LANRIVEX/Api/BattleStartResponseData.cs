/*
 * Payload of battle/start: a BattleStartInfo, the same shape as the battle/open_portal payload.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleStartResponseData
    {
        public BattleStartResponseData()
        {
        }

        [SerializeInfo("battle_start_info", false)]
        public BattleStartInfo BattleStartInfo { get; set; }
    }

    
}
