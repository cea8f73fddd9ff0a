/*
 * Fetches the player total-power ranking. The request's TopLimit, sent under top_limit, sets how
 * many top rankers to ask for. Serialize packs the request as MessagePack, and Deserialize unpacks
 * the reply into RankingUserTotalPowerResponse in the inherited Response. The reply data pairs a
 * TopRankers list of UserTotalPowerRanker with the player's own entry in Own.
 */
namespace LANRIVEX.Api
{
	public class ApiRankingUserTotalPower : ApiBase
	{
		public ApiRankingUserTotalPower(RankingUserTotalPowerRequest request)
		{
			this.Request = request;
			this.Url = "ranking/user_total_power";
		}
		public RankingUserTotalPowerRequest Request { get; private set; }
		public override byte[] Serialize()
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			// The serialized request carries only TopLimit, under top_limit.
			return serializer.Serialize(this.Request);
		}
		public override void Deserialize(byte[] bytes)
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<RankingUserTotalPowerResponse>(bytes);
		}
		/// <summary>
		/// This casts the stored Response. It returns null while Response is null and throws if
		/// Response holds another type.
		/// </summary>
		public RankingUserTotalPowerResponse ApiResponse { get { return (RankingUserTotalPowerResponse)this.Response; } }
		protected override void onSetParameter(System.Collections.IDictionary response)
		{
		}
	}

	/// <summary>
	/// パラメータ取得
	/// </summary>
	[System.Serializable]
	public class RankingUserTotalPowerRequest
	{
		/// <summary>
		/// プレイヤーランキングトップランカーの取得数
		/// </summary>
		[Belterio.Serialization.SerializeInfo("top_limit", false)]
		public int TopLimit { get; set; }
	}

	/// <summary>
	/// プレイヤー戦力ランキングを取得する入れ物
	/// </summary>
	[System.Serializable]
	public class RankingUserTotalPowerResponseData
	{
		/// <summary>
		/// プレイヤートップランカー一覧
		/// </summary>
		[Belterio.Serialization.SerializeInfo("top_rankers", false)]
		public System.Collections.Generic.List<LANRIVEX.Api.UserTotalPowerRanker> TopRankers { get; set; }

		/// <summary>
		/// クライアント側でプレイヤーランキングを表示する際に、プレイヤー自身のランク
		/// </summary>
		[Belterio.Serialization.SerializeInfo("own", false)]
		public LANRIVEX.Api.UserTotalPowerRanker Own { get; set; }
	}

	/// <summary>
	/// プレイヤー戦力ランキングを取得する
	/// </summary>
	[System.Serializable]
	public class RankingUserTotalPowerResponse : ApiResponseBase
	{
		/// <summary>
		/// Read the ranking as ApiResponse.Value.TopRankers and ApiResponse.Value.Own.
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public LANRIVEX.Api.RankingUserTotalPowerResponseData Value { get; set; }
	}
}
