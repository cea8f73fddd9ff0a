/*
 * Rejects friend requests for a list of users. RejectFriendshipRequest sends its FriendCodes list
 * under friend_codes. Serialize packs it as MessagePack, and Deserialize stores the reply as
 * RejectFriendshipResponse in the inherited Response.
 */
namespace LANRIVEX.Api
{
	public class ApiRejectFriendship : ApiBase
	{
		public ApiRejectFriendship(RejectFriendshipRequest request)
		{
			this.Request = request;
			this.Url = "friendship/reject";
		}
		public RejectFriendshipRequest Request { get; private set; }
		public override byte[] Serialize()
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			// The whole FriendCodes list goes out in one request, so several codes can be sent in
			// a single call.
			return serializer.Serialize(this.Request);
		}
		public override void Deserialize(byte[] bytes)
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<RejectFriendshipResponse>(bytes);
		}
		public RejectFriendshipResponse ApiResponse { get { return (RejectFriendshipResponse)this.Response; } }
		protected override void onSetParameter(System.Collections.IDictionary response)
		{
		}
	}

	/// <summary>
	/// リクエストボディ
	/// </summary>
	[System.Serializable]
	public class RejectFriendshipRequest
	{
		/// <summary>
		/// 拒否ユーザーのフレンドコード
		/// </summary>
		[Belterio.Serialization.SerializeInfo("friend_codes", false)]
		public System.Collections.Generic.List<string> FriendCodes { get; set; }
	}

	/// <summary>
	/// フレンド 申請拒否 入れ物
	/// </summary>
	[System.Serializable]
	public class RejectFriendshipResponseData
	{
	}

	/// <summary>
	/// フレンド 申請拒否
	/// </summary>
	[System.Serializable]
	public class RejectFriendshipResponse : ApiResponseBase
	{
		/// <summary>
		/// RejectFriendshipResponseData declares no members, so Value has no fields to read.
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public LANRIVEX.Api.RejectFriendshipResponseData Value { get; set; }
	}
}
