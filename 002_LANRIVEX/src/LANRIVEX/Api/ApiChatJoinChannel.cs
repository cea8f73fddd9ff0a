/*
 * Wraps "chat/join_channel". The constructor stores a request naming the channel_id to join, and
 * Serialize encodes it with MessagePack. Deserialize decodes the reply into a
 * ChatJoinChannelResponse whose payload carries the joined channel's details. It is stored in the
 * inherited Response for typed access through ApiResponse.
 */
using System.Collections;

namespace LANRIVEX.Api
{
	/// <summary>
	/// API：チャットチャンネル参加
	/// </summary>
	public class ApiChatJoinChannel : ApiBase
	{
		#region フィールド
		#endregion

		#region プロパティ
		#endregion

		#region メソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="request">リクエストデータ</param>
		public ApiChatJoinChannel(ChatJoinChannelRequest request)
		{
			// ChannelId is an int; this class passes it on without checks.
			Request = request;
			Url = "chat/join_channel";
		}

		/// <summary>
		/// リクエスト
		/// </summary>
		public ChatJoinChannelRequest Request { get; private set; }

		/// <summary>
		/// API：チャットチャンネル参加：リクエストのシリアライズ
		/// </summary>
		/// <returns></returns>
		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// Produces one message holding the "channel_id" entry.
			return tf_serializer.Serialize(this.Request);
		}

		/// <summary>
		/// API：チャットチャンネル参加：レスポンスのデシリアライズ
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// The joined channel's details are read from Value.ChatChannel in the decoded reply.
			Response = tf_serializer.Deserialize<ChatJoinChannelResponse>(bytes);
		}

		/// <summary>
		/// API：チャットチャンネル参加：API レスポンス
		/// </summary>
		public ChatJoinChannelResponse ApiResponse => (ChatJoinChannelResponse)Response;

		/// <summary>
		/// コールバック：受信データからAPIのプロパティ値を設定
		/// </summary>
		protected override void onSetParameter(IDictionary response)
		{
		}

		#endregion
	}
}
