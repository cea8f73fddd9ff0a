/*
 * Reply of battle/join_room decoded by ApiBattleJoinRoom, with its data under the 'response' tag.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleJoinRoomResponse : ApiResponseBase
    {
        public BattleJoinRoomResponse()
        {
        }

        [Belterio.Serialization.SerializeInfo("response", true)]
        public BattleJoinRoomResponseData Value { get; set; }
    }
}
