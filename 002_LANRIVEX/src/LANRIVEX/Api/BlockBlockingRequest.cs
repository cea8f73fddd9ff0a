using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// リクエスト
	/// </summary>
	[Serializable]
	public class BlockBlockingRequest
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// フレンドコード
		/// </summary>
		[Belterio.Serialization.SerializeInfo("friend_code", false)]
		public string FriendCode { get; set; }
		#endregion
	}
}
