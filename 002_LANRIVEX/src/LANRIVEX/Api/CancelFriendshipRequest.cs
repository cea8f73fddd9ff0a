using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
	/// <summary>
	/// リクエスト
	/// </summary>
	[Serializable]
	public class CancelFriendshipRequest
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// フレンドコードリスト
		/// </summary>
		[Belterio.Serialization.SerializeInfo("friend_codes", false)]
		public List<string> FriendCodes { get; set; }
		#endregion
	}
}
