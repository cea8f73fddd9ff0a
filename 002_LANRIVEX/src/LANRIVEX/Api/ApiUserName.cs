/*
 * Sets the user name. UserNameRequest carries one Name string under name. Serialize packs it as
 * MessagePack, and Deserialize stores the reply as UserNameResponse in the inherited Response.
 */
namespace LANRIVEX.Api
{
	public class ApiUserName : ApiBase
	{
		public ApiUserName(UserNameRequest request)
		{
			this.Request = request;
			this.Url = "user/name";
		}
		public UserNameRequest Request { get; private set; }
		public override byte[] Serialize()
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			// Only Name is serialized from the Request given to the constructor.
			return serializer.Serialize(this.Request);
		}
		public override void Deserialize(byte[] bytes)
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<UserNameResponse>(bytes);
		}
		public UserNameResponse ApiResponse { get { return (UserNameResponse)this.Response; } }
		protected override void onSetParameter(System.Collections.IDictionary response)
		{
		}
	}

	/// <summary>
	/// リクエストボディ
	/// </summary>
	[System.Serializable]
	public class UserNameRequest
	{
		/// <summary>
		/// 名前
		/// </summary>
		[Belterio.Serialization.SerializeInfo("name", false)]
		public string Name { get; set; }
	}

	/// <summary>
	/// ユーザー 名前
	/// </summary>
	[System.Serializable]
	public class UserNameResponseData
	{
	}

	/// <summary>
	/// ユーザー 名前
	/// </summary>
	[System.Serializable]
	public class UserNameResponse : ApiResponseBase
	{
		/// <summary>
		/// UserNameResponseData declares no members, so Value carries nothing to read.
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public LANRIVEX.Api.UserNameResponseData Value { get; set; }
	}
}
