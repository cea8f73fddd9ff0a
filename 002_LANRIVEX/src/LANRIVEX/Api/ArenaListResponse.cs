/*
 * Reply of arena/list, decoded by ApiArenaList, with its ArenaListResponseData under the
 * 'response' tag.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class ArenaListResponse : ApiResponseBase
    {
        public ArenaListResponse()
        {
        }

        [Belterio.Serialization.SerializeInfo("response", true)]
        public ArenaListResponseData Value { get; set; }
    }
}
