/*
 * Reply of battle/finish_zako, decoded by ApiBattleFinishZako, holding its data under the
 * 'response' tag.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleFinishZakoResponse : ApiResponseBase
    {
        public BattleFinishZakoResponse()
        {
        }

        [Belterio.Serialization.SerializeInfo("response", true)]
        public BattleFinishZakoResponseData Value { get; set; }
    }
}
