/*
 * Payload of battle/info, holding one BattleStartBoss under the 'battle_start_boss' tag.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleInfoResponseData
    {
        public BattleInfoResponseData()
        {
        }

        [SerializeInfo("battle_start_boss", false)]
        public BattleStartBoss BattleStartBoss { get; set; }
    }
}
