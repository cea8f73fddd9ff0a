using System.Collections;

namespace LANRIVEX.Api
{
	/// <summary>
	/// API：開催中キャンペーン一覧
	/// </summary>
	public class ApiCampaignList : ApiBase
	{
		#region フィールド
		#endregion

		#region プロパティ
		#endregion

		#region メソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ApiCampaignList()
		{
			Url = "campaign/list";
		}

		/// <summary>
		/// API：開催中キャンペーン一覧：リクエストのシリアライズ
		/// </summary>
		/// <returns></returns>
		public override byte[] Serialize()
		{
			// The campaign list takes no parameters, so null means no body is sent.
			return null;
		}

		/// <summary>
		/// API：開催中キャンペーン一覧：レスポンスのデシリアライズ
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// The result must be a CampaignListResponse, because ApiResponse casts Response to
			// that type.
			Response = tf_serializer.Deserialize<CampaignListResponse>(bytes);
		}

		/// <summary>
		/// API：開催中キャンペーン一覧：API レスポンス
		/// </summary>
		public CampaignListResponse ApiResponse => (CampaignListResponse)Response;

		/// <summary>
		/// コールバック：受信データからAPIのプロパティ値を設定
		/// </summary>
		protected override void onSetParameter(IDictionary response)
		{
		}

		#endregion
	}
}
