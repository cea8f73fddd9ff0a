/*
 * Calls stamina heal with no request body. Deserialize unpacks the MessagePack reply into
 * StaminaHealResponse. Its Value carries both the Stones and the Stamina objects, so one reply
 * holds both stone and stamina data.
 */
namespace LANRIVEX.Api
{
	public class ApiStaminaHeal : ApiBase
	{
		public ApiStaminaHeal()
		{
			this.Url = "stamina/heal";
		}
		public override byte[] Serialize()
		{
			// The call takes no parameters, so null is returned in place of body bytes.
			return null;
		}
		public override void Deserialize(byte[] bytes)
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<StaminaHealResponse>(bytes);
		}
		public StaminaHealResponse ApiResponse { get { return (StaminaHealResponse)this.Response; } }
		protected override void onSetParameter(System.Collections.IDictionary response)
		{
		}
	}

	/// <summary>
	/// スタミナ全快 入れ物
	/// </summary>
	[System.Serializable]
	public class StaminaHealResponseData
	{
		/// <summary>
		/// AP
		/// </summary>
		[Belterio.Serialization.SerializeInfo("stones", false)]
		public LANRIVEX.Api.Stones Stones { get; set; }

		/// <summary>
		/// スタミナ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("stamina", false)]
		public LANRIVEX.Api.Stamina Stamina { get; set; }
	}

	/// <summary>
	/// スタミナ全快
	/// </summary>
	[System.Serializable]
	public class StaminaHealResponse : ApiResponseBase
	{
		/// <summary>
		/// Value exposes Stones and Stamina directly, and neither has a fallback.
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public LANRIVEX.Api.StaminaHealResponseData Value { get; set; }
	}
}
