using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// データ
	/// </summary>
	[Serializable]
	public class ChatChannelResponseData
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
	/// 共通チャットチャンネル情報
	/// </summary>
	[Serializable]
	public class ChatChannelResponse : ApiResponseBase
	{
		#region フィールド

		#endregion

		#region プロパティ

		/// <summary>
		/// データ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public ChatChannelResponseData Value { get; set; }

		#endregion

		#region メソッド

		#endregion
	}
}
