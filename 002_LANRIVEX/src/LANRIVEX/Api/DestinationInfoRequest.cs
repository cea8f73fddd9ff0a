using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// リクエスト
	/// </summary>
	[Serializable]
	public class DestinationInfoRequest
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// バージョン
		/// </summary>
		[Belterio.Serialization.SerializeInfo("version", false)]
		public string Version { get; set; }
		/// <summary>
		/// プラットフォームタイプ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("platform", false)]
		public string Platform { get; set; }
		#endregion
	}
}
