/*
 * Reply of battle/room_list decoded by ApiBattleRoomList, with BattleRoomListResponseData under
 * the 'response' tag.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleRoomListResponse : ApiResponseBase
    {
        public BattleRoomListResponse()
        {
        }

        [Belterio.Serialization.SerializeInfo("response", true)]
        public BattleRoomListResponseData Value { get; set; }
    }
}
