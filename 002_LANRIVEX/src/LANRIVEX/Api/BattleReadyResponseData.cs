/*
 * Payload of battle/ready, which declares no properties.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleReadyResponseData
    {
        public BattleReadyResponseData()
        {
        }
    }
}
