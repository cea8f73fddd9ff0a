/*
 * Reply of battle/open_portal, decoded by ApiBattleOpenPortal, holding its data under the
 * 'response' tag.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleOpenPortalResponse : ApiResponseBase
    {
        public BattleOpenPortalResponse()
        {
        }

        [Belterio.Serialization.SerializeInfo("response", true)]
        public BattleOpenPortalResponseData Value { get; set; }
    }
}
