/*
 * Asks for recommended guilds without sending any request object. The constructor only sets the
 * Url path. Deserialize unpacks the MessagePack reply into RecommendGuildResponse, whose Value
 * holds a GuildSummaries list.
 */
namespace LANRIVEX.Api
{
	public class ApiRecommendGuild : ApiBase
	{
		public ApiRecommendGuild()
		{
			this.Url = "guild/recommend";
		}
		public override byte[] Serialize()
		{
			// There is no request type for this call, so null is returned in place of serialized
			// bytes.
			return null;
		}
		public override void Deserialize(byte[] bytes)
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<RecommendGuildResponse>(bytes);
		}
		public RecommendGuildResponse ApiResponse { get { return (RecommendGuildResponse)this.Response; } }
		protected override void onSetParameter(System.Collections.IDictionary response)
		{
		}
	}

	/// <summary>
	/// おすすめのギルド一覧を取得するレスポンス入れ物
	/// </summary>
	[System.Serializable]
	public class RecommendGuildResponseData
	{
		/// <summary>
		/// ギルドの一覧
		/// </summary>
		[Belterio.Serialization.SerializeInfo("guild_summaries", false)]
		public System.Collections.Generic.List<LANRIVEX.Api.GuildSummary> GuildSummaries { get; set; }
	}

	/// <summary>
	/// おすすめのギルド一覧を取得する
	/// </summary>
	[System.Serializable]
	public class RecommendGuildResponse : ApiResponseBase
	{
		/// <summary>
		/// The guild list is read from ApiResponse.Value.GuildSummaries.
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public LANRIVEX.Api.RecommendGuildResponseData Value { get; set; }
	}
}
