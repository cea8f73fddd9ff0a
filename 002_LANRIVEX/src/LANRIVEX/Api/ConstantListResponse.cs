using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
	/// <summary>
	/// データ
	/// </summary>
	[Serializable]
	public class ConstantListResponseData
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// キーワード文言
		/// </summary>
		[Belterio.Serialization.SerializeInfo("strings", false)]
		public List<ConstantString> Strings { get; set; }
		/// <summary>
		/// キーワード数値
		/// </summary>
		[Belterio.Serialization.SerializeInfo("integers", false)]
		public List<ConstantInteger> Integers { get; set; }
		#endregion

		#region メソッド

		#endregion
	}

	/// <summary>
	/// 各種サーバー情報
	/// </summary>
	[Serializable]
	public class ConstantListResponse : ApiResponseBase
	{
		#region フィールド

		#endregion

		#region プロパティ

		/// <summary>
		/// データ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public ConstantListResponseData Value { get; set; }

		#endregion

		#region メソッド

		#endregion
	}
}
