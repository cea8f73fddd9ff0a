/*
 * Reports an outcome to battle/result. Serialize packs the BattleResultRequest given to the
 * constructor, which holds a win flag and three counts. Deserialize decodes the
 * BattleResultResponse, which holds a reward, a mission reward list and a mission progress list.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiBattleResult : ApiBase
    {

        public ApiBattleResult(BattleResultRequest request)
        {
            // Held by reference, so counts set on the request after construction but before
            // Serialize are included.
            Request = request;

            Url = "battle/result";
        }

        public BattleResultRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<BattleResultResponse>(bytes);
        }

        public BattleResultResponse ApiResponse
        {
            get
            {
                return (BattleResultResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
