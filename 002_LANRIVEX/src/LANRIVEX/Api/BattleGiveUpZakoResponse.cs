/*
 * Reply of battle/give_up_zako, decoded by ApiBattleGiveUpZako, with its data under the 'response'
 * tag.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleGiveUpZakoResponse : ApiResponseBase
    {
        public BattleGiveUpZakoResponse()
        {
        }

        [Belterio.Serialization.SerializeInfo("response", true)]
        public BattleGiveUpZakoResponseData Value { get; set; }
    }
}
