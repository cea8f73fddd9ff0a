/*
 * Fetches avatars for a set of users. UserAvatarsRequest sends a FriendCodes list under
 * friend_codes. Serialize packs it as MessagePack, and Deserialize stores the reply as
 * UserAvatarsResponse in the inherited Response. Its Value holds an Avatars list.
 */
namespace LANRIVEX.Api
{
	public class ApiUserAvatars : ApiBase
	{
		public ApiUserAvatars(UserAvatarsRequest request)
		{
			this.Request = request;
			this.Url = "user/avatars";
		}
		public UserAvatarsRequest Request { get; private set; }
		public override byte[] Serialize()
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			// The whole FriendCodes list is serialized as one field of the request.
			return serializer.Serialize(this.Request);
		}
		public override void Deserialize(byte[] bytes)
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<UserAvatarsResponse>(bytes);
		}
		/// <summary>
		/// This casts the stored Response. It returns null while Response is null and throws if
		/// Response holds another type.
		/// </summary>
		public UserAvatarsResponse ApiResponse { get { return (UserAvatarsResponse)this.Response; } }
		protected override void onSetParameter(System.Collections.IDictionary response)
		{
		}
	}

	/// <summary>
	/// リクエストボディ
	/// </summary>
	[System.Serializable]
	public class UserAvatarsRequest
	{
		/// <summary>
		/// フレンドコードの一覧
		/// </summary>
		[Belterio.Serialization.SerializeInfo("friend_codes", false)]
		public System.Collections.Generic.List<string> FriendCodes { get; set; }
	}

	/// <summary>
	/// ユーザー アバター取得 入れ物
	/// </summary>
	[System.Serializable]
	public class UserAvatarsResponseData
	{
		/// <summary>
		/// アバター情報の一覧
		/// </summary>
		[Belterio.Serialization.SerializeInfo("avatars", false)]
		public System.Collections.Generic.List<LANRIVEX.Api.Avatar> Avatars { get; set; }
	}

	/// <summary>
	/// ユーザー アバター取得
	/// </summary>
	[System.Serializable]
	public class UserAvatarsResponse : ApiResponseBase
	{
		/// <summary>
		/// Avatars are read from ApiResponse.Value.Avatars.
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public LANRIVEX.Api.UserAvatarsResponseData Value { get; set; }
	}
}
