/*
 * Reply of battle_result/unread_list, decoded by ApiBattleResultUnreadList, with its data under
 * the 'response' tag.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleResultUnreadListResponse : ApiResponseBase
    {
        public BattleResultUnreadListResponse()
        {
        }

        [Belterio.Serialization.SerializeInfo("response", true)]
        public BattleResultUnreadListResponseData Value { get; set; }
    }
}
