using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// リクエスト
	/// </summary>
	[Serializable]
	public class ChangeGuildOwnerRequest
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// 譲るメンバーのフレンドコード
		/// </summary>
		[Belterio.Serialization.SerializeInfo("friend_code", false)]
		public string FriendCode { get; set; }
		#endregion
	}
}
