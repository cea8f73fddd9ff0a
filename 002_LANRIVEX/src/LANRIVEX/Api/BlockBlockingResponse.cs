using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// データ
	/// </summary>
	[Serializable]
	public class BlockBlockingResponseData
	{
		#region フィールド

		#endregion

		#region プロパティ
		#endregion

		#region メソッド

		#endregion
	}

	/// <summary>
	/// ブロック
	/// </summary>
	[Serializable]
	public class BlockBlockingResponse : ApiResponseBase
	{
		#region フィールド

		#endregion

		#region プロパティ

		/// <summary>
		/// データ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public BlockBlockingResponseData Value { get; set; }

		#endregion

		#region メソッド

		#endregion
	}
}
