/*
 * Fetches the recent team history list with no request body. The constructor sets only the Url
 * path. Deserialize unpacks the MessagePack reply into TeamHistoryListResponse, whose Value lists
 * users as Friend entries under users.
 */
namespace LANRIVEX.Api
{
	public class ApiTeamHistoryList : ApiBase
	{
		public ApiTeamHistoryList()
		{
			this.Url = "team_history/list";
		}
		public override byte[] Serialize()
		{
			// No request object exists, so null is returned.
			return null;
		}
		public override void Deserialize(byte[] bytes)
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<TeamHistoryListResponse>(bytes);
		}
		public TeamHistoryListResponse ApiResponse { get { return (TeamHistoryListResponse)this.Response; } }
		protected override void onSetParameter(System.Collections.IDictionary response)
		{
		}
	}

	/// <summary>
	/// フレンド 最近編成したチーム取得 入れ物
	/// </summary>
	[System.Serializable]
	public class TeamHistoryListResponseData
	{
		/// <summary>
		/// ユーザー一覧
		/// </summary>
		[Belterio.Serialization.SerializeInfo("users", false)]
		public System.Collections.Generic.List<LANRIVEX.Api.Friend> Users { get; set; }
	}

	/// <summary>
	/// フレンド 最近編成したチーム取得
	/// </summary>
	[System.Serializable]
	public class TeamHistoryListResponse : ApiResponseBase
	{
		/// <summary>
		/// The users are read from ApiResponse.Value.Users.
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public LANRIVEX.Api.TeamHistoryListResponseData Value { get; set; }
	}
}
