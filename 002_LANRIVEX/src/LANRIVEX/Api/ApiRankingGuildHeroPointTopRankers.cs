/*
 * Wraps the guild hero point top-rankers call, built the same way as the arena point call but with
 * a different Url path and its own request and response types. The request's Limit is sent under
 * limit. The MessagePack reply is stored as RankingGuildHeroPointTopRankersResponse in the
 * inherited Response. Its data holds Current and Previous GuildPointRanking values, GuildBonusRate
 * as an int and Own as the player's guild entry. ApiResponse reads those back only once
 * Deserialize has filled Response.
 */
namespace LANRIVEX.Api
{
	public class ApiRankingGuildHeroPointTopRankers : ApiBase
	{
		public ApiRankingGuildHeroPointTopRankers(RankingGuildHeroPointTopRankersRequest request)
		{
			this.Request = request;
			this.Url = "ranking/guild_hero_point/top_rankers";
		}
		public RankingGuildHeroPointTopRankersRequest Request { get; private set; }
		public override byte[] Serialize()
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			// Only the Request given to the constructor is serialized. Because the setter is
			// private, its Limit is the one value callers can still change before sending.
			return serializer.Serialize(this.Request);
		}
		public override void Deserialize(byte[] bytes)
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<RankingGuildHeroPointTopRankersResponse>(bytes);
		}
		/// <summary>
		/// The cast yields null before Deserialize runs, if Response starts null, and throws if
		/// Response holds a different response type.
		/// </summary>
		public RankingGuildHeroPointTopRankersResponse ApiResponse { get { return (RankingGuildHeroPointTopRankersResponse)this.Response; } }
		protected override void onSetParameter(System.Collections.IDictionary response)
		{
		}
	}

	/// <summary>
	/// パラメータ取得
	/// </summary>
	[System.Serializable]
	public class RankingGuildHeroPointTopRankersRequest
	{
		/// <summary>
		/// トップランカーの取得数
		/// </summary>
		[Belterio.Serialization.SerializeInfo("limit", false)]
		public int Limit { get; set; }
	}

	/// <summary>
	/// ギルド英雄戦上位ギルド一覧を取得する入れ物
	/// </summary>
	[System.Serializable]
	public class RankingGuildHeroPointTopRankersResponseData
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
	/// ギルド英雄戦上位ギルド一覧を取得する
	/// </summary>
	[System.Serializable]
	public class RankingGuildHeroPointTopRankersResponse : ApiResponseBase
	{
		/// <summary>
		/// Callers reach the rankings through ApiResponse.Value.Current and
		/// ApiResponse.Value.Previous.
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public LANRIVEX.Api.RankingGuildHeroPointTopRankersResponseData Value { get; set; }
	}
}
