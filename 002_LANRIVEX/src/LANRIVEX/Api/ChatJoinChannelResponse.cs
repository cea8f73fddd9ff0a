using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// データ
	/// </summary>
	[Serializable]
	public class ChatJoinChannelResponseData
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// チャットチャンネル情報
		/// </summary>
		[Belterio.Serialization.SerializeInfo("chat_channel", false)]
		public ChatChannel ChatChannel { get; set; }
		#endregion

		#region メソッド

		#endregion
	}

	/// <summary>
	/// チャットチャンネル参加
	/// </summary>
	[Serializable]
	public class ChatJoinChannelResponse : ApiResponseBase
	{
		#region フィールド

		#endregion

		#region プロパティ

		/// <summary>
		/// データ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public ChatJoinChannelResponseData Value { get; set; }

		#endregion

		#region メソッド

		#endregion
	}
}
