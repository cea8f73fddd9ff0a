/*
 * Sends a friend request to one user. RequestFriendshipRequest carries a single FriendCode under
 * friend_code. Serialize packs it as MessagePack, and Deserialize stores the reply as
 * RequestFriendshipResponse in the inherited Response.
 */
namespace LANRIVEX.Api
{
	public class ApiRequestFriendship : ApiBase
	{
		public ApiRequestFriendship(RequestFriendshipRequest request)
		{
			this.Request = request;
			this.Url = "friendship/request";
		}
		public RequestFriendshipRequest Request { get; private set; }
		public override byte[] Serialize()
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			// Only FriendCode is serialized; it is taken from the Request given to the
			// constructor.
			return serializer.Serialize(this.Request);
		}
		public override void Deserialize(byte[] bytes)
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<RequestFriendshipResponse>(bytes);
		}
		public RequestFriendshipResponse ApiResponse { get { return (RequestFriendshipResponse)this.Response; } }
		protected override void onSetParameter(System.Collections.IDictionary response)
		{
		}
	}

	/// <summary>
	/// リクエストボディ
	/// </summary>
	[System.Serializable]
	public class RequestFriendshipRequest
	{
		/// <summary>
		/// 申請を行うユーザーのフレンドコード
		/// </summary>
		[Belterio.Serialization.SerializeInfo("friend_code", false)]
		public string FriendCode { get; set; }
	}

	/// <summary>
	/// フレンド 申請 入れ物
	/// </summary>
	[System.Serializable]
	public class RequestFriendshipResponseData
	{
	}

	/// <summary>
	/// フレンド 申請する
	/// </summary>
	[System.Serializable]
	public class RequestFriendshipResponse : ApiResponseBase
	{
		/// <summary>
		/// RequestFriendshipResponseData declares no members, so Value has nothing to read.
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public LANRIVEX.Api.RequestFriendshipResponseData Value { get; set; }
	}
}
