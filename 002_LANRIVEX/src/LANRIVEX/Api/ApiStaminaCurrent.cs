/*
 * Reads the current stamina with no request body. The constructor sets only the Url path, and
 * Deserialize unpacks the MessagePack reply into StaminaCurrentResponse, whose Value holds one
 * Stamina object.
 */
namespace LANRIVEX.Api
{
	public class ApiStaminaCurrent : ApiBase
	{
		public ApiStaminaCurrent()
		{
			this.Url = "stamina/current";
		}
		public override byte[] Serialize()
		{
			// There is no request type, so this returns null.
			return null;
		}
		public override void Deserialize(byte[] bytes)
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<StaminaCurrentResponse>(bytes);
		}
		public StaminaCurrentResponse ApiResponse { get { return (StaminaCurrentResponse)this.Response; } }
		protected override void onSetParameter(System.Collections.IDictionary response)
		{
		}
	}

	/// <summary>
	/// スタミナの状態取得 入れ物
	/// </summary>
	[System.Serializable]
	public class StaminaCurrentResponseData
	{
		/// <summary>
		/// スタミナ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("stamina", false)]
		public LANRIVEX.Api.Stamina Stamina { get; set; }
	}

	/// <summary>
	/// スタミナの状態取得
	/// </summary>
	[System.Serializable]
	public class StaminaCurrentResponse : ApiResponseBase
	{
		/// <summary>
		/// The stamina is read from ApiResponse.Value.Stamina.
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public LANRIVEX.Api.StaminaCurrentResponseData Value { get; set; }
	}
}
