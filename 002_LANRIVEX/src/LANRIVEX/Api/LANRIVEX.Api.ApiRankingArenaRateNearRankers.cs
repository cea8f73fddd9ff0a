/*
 * Wraps the "ranking/arena_rate/near_rankers" call, whose request carries upper and lower limits.
 * Serialize encodes the request as MessagePack, and Deserialize decodes the reply into a
 * RankingArenaRateNearRankersResponse on the base Response. That reply's data holds rankers, an
 * own entry, an arena history, and start and end values.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Security;

    public class ApiRankingArenaRateNearRankers : ApiBase
    {
        public ApiRankingArenaRateNearRankers(RankingArenaRateNearRankersRequest request)
        {
            this.Request = request;
            this.Url = "ranking/arena_rate/near_rankers";
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            base.Response = serializer.Deserialize<RankingArenaRateNearRankersResponse>(bytes);
        }

        protected override void onSetParameter(IDictionary response)
        {
        }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(this.Request);
        }

        public RankingArenaRateNearRankersResponse ApiResponse
        {
            get
            {
                // The cast throws if another response type was stored, and gives null if none was.
                return (RankingArenaRateNearRankersResponse) base.Response;
            }
        }

        public RankingArenaRateNearRankersRequest Request { get; private set; }
    }
}
