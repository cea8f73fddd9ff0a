using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
	/// <summary>
	/// データ
	/// </summary>
	[Serializable]
	public class CampaignListResponseData
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// キャンペーン一覧
		/// </summary>
		[Belterio.Serialization.SerializeInfo("campaigns", false)]
		public List<ActiveCampaign> Campaigns { get; set; }
		#endregion

		#region メソッド

		#endregion
	}

	/// <summary>
	/// 開催中キャンペーン一覧
	/// </summary>
	[Serializable]
	public class CampaignListResponse : ApiResponseBase
	{
		#region フィールド

		#endregion

		#region プロパティ

		/// <summary>
		/// データ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public CampaignListResponseData Value { get; set; }

		#endregion

		#region メソッド

		#endregion
	}
}
