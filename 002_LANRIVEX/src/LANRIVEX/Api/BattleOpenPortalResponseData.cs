/*
 * Payload of battle/open_portal: a BattleStartInfo, the same shape as the battle/start payload.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleOpenPortalResponseData
    {
        public BattleOpenPortalResponseData()
        {
        }

        [SerializeInfo("battle_start_info", false)]
        public BattleStartInfo BattleStartInfo { get; set; }
    }
}
