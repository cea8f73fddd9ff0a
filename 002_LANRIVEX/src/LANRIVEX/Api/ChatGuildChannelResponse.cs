using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// データ
	/// </summary>
	[Serializable]
	public class ChatGuildChannelResponseData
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
	/// ギルドチャットチャンネル情報
	/// </summary>
	[Serializable]
	public class ChatGuildChannelResponse : ApiResponseBase
	{
		#region フィールド

		#endregion

		#region プロパティ

		/// <summary>
		/// データ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public ChatGuildChannelResponseData Value { get; set; }

		#endregion

		#region メソッド

		#endregion
	}
}
