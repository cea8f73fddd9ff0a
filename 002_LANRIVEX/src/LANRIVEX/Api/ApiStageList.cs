/*
 * Fetches the stage list with no request body. The constructor sets only the Url path. Deserialize
 * unpacks the MessagePack reply into StageListResponse, whose Value holds a list of
 * ActiveMasterArea entries.
 */
namespace LANRIVEX.Api
{
	public class ApiStageList : ApiBase
	{
		public ApiStageList()
		{
			this.Url = "stage/list";
		}
		public override byte[] Serialize()
		{
			// No request object exists, so null is returned.
			return null;
		}
		public override void Deserialize(byte[] bytes)
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<StageListResponse>(bytes);
		}
		public StageListResponse ApiResponse { get { return (StageListResponse)this.Response; } }
		protected override void onSetParameter(System.Collections.IDictionary response)
		{
		}
	}

	/// <summary>
	/// ステージ一覧取得 入れ物
	/// </summary>
	[System.Serializable]
	public class StageListResponseData
	{
		/// <summary>
		/// 公開中の地域一覧
		/// </summary>
		[Belterio.Serialization.SerializeInfo("active_master_areas", false)]
		public System.Collections.Generic.List<LANRIVEX.Api.ActiveMasterArea> ActiveMasterAreas { get; set; }
	}

	/// <summary>
	/// ステージ一覧取得
	/// </summary>
	[System.Serializable]
	public class StageListResponse : ApiResponseBase
	{
		/// <summary>
		/// The areas are read from ApiResponse.Value.ActiveMasterAreas.
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public LANRIVEX.Api.StageListResponseData Value { get; set; }
	}
}
