/*
 * Reply of battle/dismiss decoded by ApiBattleDismiss, with BattleDismissResponseData under the
 * 'response' tag.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleDismissResponse : ApiResponseBase
    {
        public BattleDismissResponse()
        {
        }

        [Belterio.Serialization.SerializeInfo("response", true)]
        public BattleDismissResponseData Value { get; set; }
    }
}
