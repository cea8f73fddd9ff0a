/*
 * Calls battle/start_roulette with no request object and decodes the reply into a
 * BattleStartRouletteResponse. ApiResponse exposes it by casting the Response that Deserialize
 * set.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiBattleStartRoulette : ApiBase
    {
        public ApiBattleStartRoulette()
        {
            Url = "battle/start_roulette";
        }

        public override byte[] Serialize()
        {
            // Returns null rather than an empty array, since no request object is sent.
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<BattleStartRouletteResponse>(bytes);
        }

        public BattleStartRouletteResponse ApiResponse
        {
            get
            {
                return (BattleStartRouletteResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
