/*
 * Fetches guild chat channel details from "chat/guild_channel". No request object is used, and
 * Deserialize decodes the reply into a ChatGuildChannelResponse held in the inherited Response for
 * ApiResponse.
 */
using System.Collections;

namespace LANRIVEX.Api
{
	/// <summary>
	/// API：ギルドチャットチャンネル情報
	/// </summary>
	public class ApiChatGuildChannel : ApiBase
	{
		#region フィールド
		#endregion

		#region プロパティ
		#endregion

		#region メソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ApiChatGuildChannel()
		{
			// Only the route is set, since this call takes no request object.
			Url = "chat/guild_channel";
		}

		/// <summary>
		/// API：ギルドチャットチャンネル情報：リクエストのシリアライズ
		/// </summary>
		/// <returns></returns>
		public override byte[] Serialize()
		{
			// There is no request object to encode, so null is returned instead of bytes.
			return null;
		}

		/// <summary>
		/// API：ギルドチャットチャンネル情報：レスポンスのデシリアライズ
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// The channel details arrive at Value.ChatChannel under the "chat_channel" key.
			Response = tf_serializer.Deserialize<ChatGuildChannelResponse>(bytes);
		}

		/// <summary>
		/// API：ギルドチャットチャンネル情報：API レスポンス
		/// </summary>
		public ChatGuildChannelResponse ApiResponse => (ChatGuildChannelResponse)Response;

		/// <summary>
		/// コールバック：受信データからAPIのプロパティ値を設定
		/// </summary>
		protected override void onSetParameter(IDictionary response)
		{
		}

		#endregion
	}
}
