using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// リクエスト
	/// </summary>
	[Serializable]
	public class ChatJoinChannelRequest
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// チャットチャンネルID
		/// </summary>
		[Belterio.Serialization.SerializeInfo("channel_id", false)]
		public int ChannelId { get; set; }
		#endregion
	}
}
