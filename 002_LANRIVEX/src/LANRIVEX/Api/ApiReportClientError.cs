/*
 * Sends a client-side error report. ReportClientErrorRequest holds two strings, ErrorType under
 * error_type and Message under message. Serialize packs them as MessagePack, and Deserialize
 * stores the reply as ReportClientErrorResponse in the inherited Response.
 */
namespace LANRIVEX.Api
{
	public class ApiReportClientError : ApiBase
	{
		public ApiReportClientError(ReportClientErrorRequest request)
		{
			this.Request = request;
			this.Url = "report_client_error";
		}
		public ReportClientErrorRequest Request { get; private set; }
		public override byte[] Serialize()
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			// Both strings are serialized from the Request given to the constructor.
			return serializer.Serialize(this.Request);
		}
		public override void Deserialize(byte[] bytes)
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<ReportClientErrorResponse>(bytes);
		}
		/// <summary>
		/// This casts the stored Response. It returns null while Response is null.
		/// </summary>
		public ReportClientErrorResponse ApiResponse { get { return (ReportClientErrorResponse)this.Response; } }
		protected override void onSetParameter(System.Collections.IDictionary response)
		{
		}
	}

	/// <summary>
	/// リクエストボディ
	/// </summary>
	[System.Serializable]
	public class ReportClientErrorRequest
	{
		/// <summary>
		/// エラー種別
		/// </summary>
		[Belterio.Serialization.SerializeInfo("error_type", false)]
		public string ErrorType { get; set; }

		/// <summary>
		/// エラーメッセージ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("message", false)]
		public string Message { get; set; }
	}

	/// <summary>
	/// レスポンスボディ
	/// </summary>
	[System.Serializable]
	public class ReportClientErrorResponseData
	{
	}

	/// <summary>
	/// レスポンスボディ
	/// </summary>
	[System.Serializable]
	public class ReportClientErrorResponse : ApiResponseBase
	{
		/// <summary>
		/// ReportClientErrorResponseData declares no members, so Value holds nothing to inspect.
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public LANRIVEX.Api.ReportClientErrorResponseData Value { get; set; }
	}
}
