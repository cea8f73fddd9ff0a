/*
 * Sets the user comment. UserCommentRequest carries one Comment string under comment. Serialize
 * packs it as MessagePack, and Deserialize stores the reply as UserCommentResponse in the
 * inherited Response.
 */
namespace LANRIVEX.Api
{
	public class ApiUserComment : ApiBase
	{
		public ApiUserComment(UserCommentRequest request)
		{
			this.Request = request;
			this.Url = "user/comment";
		}
		public UserCommentRequest Request { get; private set; }
		public override byte[] Serialize()
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			// Only Comment is serialized; this code does not check its length.
			return serializer.Serialize(this.Request);
		}
		public override void Deserialize(byte[] bytes)
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<UserCommentResponse>(bytes);
		}
		public UserCommentResponse ApiResponse { get { return (UserCommentResponse)this.Response; } }
		protected override void onSetParameter(System.Collections.IDictionary response)
		{
		}
	}

	/// <summary>
	/// リクエストボディ
	/// </summary>
	[System.Serializable]
	public class UserCommentRequest
	{
		/// <summary>
		/// コメント文(全角12文字、半角英数/記号24文字)
		/// </summary>
		[Belterio.Serialization.SerializeInfo("comment", false)]
		public string Comment { get; set; }
	}

	/// <summary>
	/// ユーザー コメント
	/// </summary>
	[System.Serializable]
	public class UserCommentResponseData
	{
	}

	/// <summary>
	/// ユーザー コメント
	/// </summary>
	[System.Serializable]
	public class UserCommentResponse : ApiResponseBase
	{
		/// <summary>
		/// UserCommentResponseData declares no members, so Value has no fields to read.
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public LANRIVEX.Api.UserCommentResponseData Value { get; set; }
	}
}
