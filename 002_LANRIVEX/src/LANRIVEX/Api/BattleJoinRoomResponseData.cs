/*
 * Payload of battle/join_room, which declares no properties.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleJoinRoomResponseData
    {
        public BattleJoinRoomResponseData()
        {
        }
    }
}
