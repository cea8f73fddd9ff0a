namespace LANRIVEX.Api
{
	/// <summary>
	/// Takes over an account on this device (data transfer): sends the Link auth token and the
	/// device id to "user/register_device" and reads back the account's login code, password and
	/// confirmation code.
	/// </summary>
	public class ApiUserRegisterDevice : ApiBase
	{
		public ApiUserRegisterDevice(UserRegisterDeviceRequest request)
		{
			this.Request = request;
			this.Url = "user/register_device";
		}
		public UserRegisterDeviceRequest Request { get; private set; }
		public override byte[] Serialize()
		{
			var serializer = new Belterio.Serialization.MsgPackSerializer();
			return serializer.Serialize(this.Request);
		}
		public override void Deserialize(byte[] bytes)
		{
			var serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<UserRegisterDeviceResponse>(bytes);
		}
		public UserRegisterDeviceResponse ApiResponse { get { return (UserRegisterDeviceResponse)this.Response; } }
		protected override void onSetParameter(System.Collections.IDictionary response)
		{
		}
	}

	/// <summary>
	/// リクエストボディ
	/// </summary>
	[System.Serializable]
	public class UserRegisterDeviceRequest
	{
		[Belterio.Serialization.SerializeInfo("link_auth_token", false)]
		public string LinkAuthToken { get; set; }

		/// <summary>
		/// 端末ID
		/// </summary>
		[Belterio.Serialization.SerializeInfo("device_id", false)]
		public string DeviceId { get; set; }
	}

	/// <summary>
	/// 引き継いだアカウント
	/// </summary>
	[System.Serializable]
	public class UserRegisterDeviceResponseData
	{
		[Belterio.Serialization.SerializeInfo("login_code", false)]
		public string LoginCode { get; set; }

		[Belterio.Serialization.SerializeInfo("password", false)]
		public string Password { get; set; }

		[Belterio.Serialization.SerializeInfo("confirmation_code", false)]
		public string ConfirmationCode { get; set; }
	}

	[System.Serializable]
	public class UserRegisterDeviceResponse : ApiResponseBase
	{
		[Belterio.Serialization.SerializeInfo("response", true)]
		public LANRIVEX.Api.UserRegisterDeviceResponseData Value { get; set; }
	}
}
