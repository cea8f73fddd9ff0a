/*
 * Wraps the guild arena point top-rankers call. The constructor keeps a request that holds only
 * Limit and sets the Url path. Serialize packs that request as MessagePack, and Deserialize
 * unpacks the reply bytes into a RankingGuildArenaPointTopRankersResponse kept in the inherited
 * Response field. ApiResponse hands that object back with its concrete type, so it yields data
 * only after Deserialize has run. The reply data pairs current and previous GuildPointRanking
 * values with an int bonus rate and the player's own guild entry.
 */
namespace LANRIVEX.Api
{
	public class ApiRankingGuildArenaPointTopRankers : ApiBase
	{
		public ApiRankingGuildArenaPointTopRankers(RankingGuildArenaPointTopRankersRequest request)
		{
			this.Request = request;
			this.Url = "ranking/guild_arena_point/top_rankers";
		}
		public RankingGuildArenaPointTopRankersRequest Request { get; private set; }
		public override byte[] Serialize()
		{
		// A new serializer is built on every call, so no serializer state carries over between
		// requests; Limit goes out under the key limit.
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			return serializer.Serialize(this.Request);
		}
		public override void Deserialize(byte[] bytes)
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			// The bytes must decode to RankingGuildArenaPointTopRankersResponse, whose Value is
			// read from the response key.
			this.Response = serializer.Deserialize<RankingGuildArenaPointTopRankersResponse>(bytes);
		}
		/// <summary>
		/// This is a plain cast of the inherited Response. It returns null while Response is null
		/// and throws InvalidCastException if Response holds another type.
		/// </summary>
		public RankingGuildArenaPointTopRankersResponse ApiResponse { get { return (RankingGuildArenaPointTopRankersResponse)this.Response; } }
		protected override void onSetParameter(System.Collections.IDictionary response)
		{
		}
	}

	/// <summary>
	/// パラメータ取得
	/// </summary>
	[System.Serializable]
	public class RankingGuildArenaPointTopRankersRequest
	{
		/// <summary>
		/// トップランカーの取得数
		/// </summary>
		[Belterio.Serialization.SerializeInfo("limit", false)]
		public int Limit { get; set; }
	}

	/// <summary>
	/// ギルド戦上位ギルド一覧を取得する入れ物
	/// </summary>
	[System.Serializable]
	public class RankingGuildArenaPointTopRankersResponseData
	{
		/// <summary>
		/// 最新の順位
		/// </summary>
		[Belterio.Serialization.SerializeInfo("current", false)]
		public LANRIVEX.Api.GuildPointRanking Current { get; set; }

		/// <summary>
		/// 前週の順位
		/// </summary>
		[Belterio.Serialization.SerializeInfo("previous", false)]
		public LANRIVEX.Api.GuildPointRanking Previous { get; set; }

		/// <summary>
		/// ギルドポイント バフ割合
		/// </summary>
		[Belterio.Serialization.SerializeInfo("guild_bonus_rate", false)]
		public int GuildBonusRate { get; set; }

		/// <summary>
		/// クライアント側でギルドランキングを表示する際に、プレイヤー自身のギルドのランク
		/// </summary>
		[Belterio.Serialization.SerializeInfo("own", false)]
		public LANRIVEX.Api.GuildPointRanker Own { get; set; }
	}

	/// <summary>
	/// ギルド戦上位ギルド一覧を取得する
	/// </summary>
	[System.Serializable]
	public class RankingGuildArenaPointTopRankersResponse : ApiResponseBase
	{
		[Belterio.Serialization.SerializeInfo("response", true)]
		public LANRIVEX.Api.RankingGuildArenaPointTopRankersResponseData Value { get; set; }
	}
}
