using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// データ
	/// </summary>
	[Serializable]
	public class CancelFriendshipResponseData
	{
		#region フィールド

		#endregion

		#region プロパティ
		#endregion

		#region メソッド

		#endregion
	}

	/// <summary>
	/// キャンセルリクエスト
	/// </summary>
	[Serializable]
	public class CancelFriendshipResponse : ApiResponseBase
	{
		#region フィールド

		#endregion

		#region プロパティ

		/// <summary>
		/// データ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public CancelFriendshipResponseData Value { get; set; }

		#endregion

		#region メソッド

		#endregion
	}
}
