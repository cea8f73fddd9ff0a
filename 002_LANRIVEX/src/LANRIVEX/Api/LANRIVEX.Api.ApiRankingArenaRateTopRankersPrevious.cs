/*
 * Wraps the "ranking/arena_rate/top_rankers/previous" call. Serialize packs a request holding a
 * single limit into MessagePack, and Deserialize unpacks the reply into a
 * RankingArenaRateTopRankersPreviousResponse held on the base Response. It mirrors the
 * current-ranking call except for the path and the request and response types.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Security;

    public class ApiRankingArenaRateTopRankersPrevious : ApiBase
    {
        public ApiRankingArenaRateTopRankersPrevious(RankingArenaRateTopRankersPreviousRequest request)
        {
            this.Request = request;
            this.Url = "ranking/arena_rate/top_rankers/previous";
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            base.Response = serializer.Deserialize<RankingArenaRateTopRankersPreviousResponse>(bytes);
        }

        protected override void onSetParameter(IDictionary response)
        {
        }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            // Encodes the Request set in the constructor; a new serializer is made on each call.
            return serializer.Serialize(this.Request);
        }

        public RankingArenaRateTopRankersPreviousResponse ApiResponse
        {
            get
            {
                return (RankingArenaRateTopRankersPreviousResponse) base.Response;
            }
        }

        public RankingArenaRateTopRankersPreviousRequest Request { get; private set; }
    }
}
