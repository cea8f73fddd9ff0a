/*
 * Reads the unix time from the call with no request body. Deserialize unpacks the MessagePack
 * reply into UnixTimeResponse, whose Value holds one int UnixTime.
 */
namespace LANRIVEX.Api
{
	public class ApiUnixTime : ApiBase
	{
		public ApiUnixTime()
		{
			this.Url = "unix_time";
		}
		public override byte[] Serialize()
		{
			// The call takes no request, so this returns null.
			return null;
		}
		public override void Deserialize(byte[] bytes)
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<UnixTimeResponse>(bytes);
		}
		public UnixTimeResponse ApiResponse { get { return (UnixTimeResponse)this.Response; } }
		protected override void onSetParameter(System.Collections.IDictionary response)
		{
		}
	}

	/// <summary>
	/// unixタイム取得 入れ物
	/// </summary>
	[System.Serializable]
	public class UnixTimeResponseData
	{
		/// <summary>
		/// unixタイム
		/// </summary>
		[Belterio.Serialization.SerializeInfo("unix_time", false)]
		public int UnixTime { get; set; }
	}

	/// <summary>
	/// unixタイム取得
	/// </summary>
	[System.Serializable]
	public class UnixTimeResponse : ApiResponseBase
	{
		/// <summary>
		/// The time is read as ApiResponse.Value.UnixTime, an int taken from the unix_time key.
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public LANRIVEX.Api.UnixTimeResponseData Value { get; set; }
	}
}
