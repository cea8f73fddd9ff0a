/*
 * Payload of battle/give_up_zako, which declares no properties.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleGiveUpZakoResponseData
    {
        public BattleGiveUpZakoResponseData()
        {
        }
    }
}
