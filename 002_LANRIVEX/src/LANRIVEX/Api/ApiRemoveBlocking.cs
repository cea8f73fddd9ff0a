/*
 * Removes a block on one user. RemoveBlockingRequest sends a single FriendCode string under
 * friend_code. Serialize packs it as MessagePack, and Deserialize stores the reply as
 * RemoveBlockingResponse in the inherited Response.
 */
namespace LANRIVEX.Api
{
	public class ApiRemoveBlocking : ApiBase
	{
		public ApiRemoveBlocking(RemoveBlockingRequest request)
		{
			this.Request = request;
			this.Url = "blocking/remove";
		}
		public RemoveBlockingRequest Request { get; private set; }
		public override byte[] Serialize()
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			// Unlike the friendship reject call, this request carries one code, not a list.
			return serializer.Serialize(this.Request);
		}
		public override void Deserialize(byte[] bytes)
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<RemoveBlockingResponse>(bytes);
		}
		public RemoveBlockingResponse ApiResponse { get { return (RemoveBlockingResponse)this.Response; } }
		protected override void onSetParameter(System.Collections.IDictionary response)
		{
		}
	}

	/// <summary>
	/// リクエストボディ
	/// </summary>
	[System.Serializable]
	public class RemoveBlockingRequest
	{
		/// <summary>
		/// ブロック解除するユーザーのフレンドコード
		/// </summary>
		[Belterio.Serialization.SerializeInfo("friend_code", false)]
		public string FriendCode { get; set; }
	}

	/// <summary>
	/// ブロック 解除 入れ物
	/// </summary>
	[System.Serializable]
	public class RemoveBlockingResponseData
	{
	}

	/// <summary>
	/// ブロック 解除
	/// </summary>
	[System.Serializable]
	public class RemoveBlockingResponse : ApiResponseBase
	{
		/// <summary>
		/// RemoveBlockingResponseData declares no members, so Value carries no data to read.
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public LANRIVEX.Api.RemoveBlockingResponseData Value { get; set; }
	}
}
