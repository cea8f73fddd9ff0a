using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
	/// <summary>
	/// データ
	/// </summary>
	[Serializable]
	public class BlockingListResponseData
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// ブロックされているユーザ一覧
		/// </summary>
		[Belterio.Serialization.SerializeInfo("blocking_users", false)]
		public List<Friend> BlockingUsers { get; set; }
		#endregion

		#region メソッド

		#endregion
	}

	/// <summary>
	/// ブロック一覧
	/// </summary>
	[Serializable]
	public class BlockingListResponse : ApiResponseBase
	{
		#region フィールド

		#endregion

		#region プロパティ

		/// <summary>
		/// データ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public BlockingListResponseData Value { get; set; }

		#endregion

		#region メソッド

		#endregion
	}
}
