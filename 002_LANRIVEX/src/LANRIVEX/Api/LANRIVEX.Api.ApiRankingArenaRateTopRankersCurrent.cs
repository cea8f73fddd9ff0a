/*
 * Wraps the "ranking/arena_rate/top_rankers/current" call. Serialize encodes a request holding a
 * single limit as MessagePack, and Deserialize decodes the reply into a
 * RankingArenaRateTopRankersCurrentResponse on the base Response. Its data carries the same fields
 * as the near-rankers reply: start and end values, rankers, an own entry and an arena history.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Security;

    public class ApiRankingArenaRateTopRankersCurrent : ApiBase
    {
        public ApiRankingArenaRateTopRankersCurrent(RankingArenaRateTopRankersCurrentRequest request)
        {
            this.Request = request;
            this.Url = "ranking/arena_rate/top_rankers/current";
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            // ApiResponse casts what this line stores, so the two types must match.
            base.Response = serializer.Deserialize<RankingArenaRateTopRankersCurrentResponse>(bytes);
        }

        protected override void onSetParameter(IDictionary response)
        {
        }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(this.Request);
        }

        public RankingArenaRateTopRankersCurrentResponse ApiResponse
        {
            get
            {
                return (RankingArenaRateTopRankersCurrentResponse) base.Response;
            }
        }

        public RankingArenaRateTopRankersCurrentRequest Request { get; private set; }
    }
}
