using System.Collections;

namespace LANRIVEX.Api
{
	/// <summary>
	/// API：共通チャットチャンネル情報
	/// </summary>
	public class ApiChatChannel : ApiBase
	{
		#region フィールド
		#endregion

		#region プロパティ
		#endregion

		#region メソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ApiChatChannel()
		{
			Url = "chat/channel";
		}

		/// <summary>
		/// API：共通チャットチャンネル情報：リクエストのシリアライズ
		/// </summary>
		/// <returns></returns>
		public override byte[] Serialize()
		{
			// The common channel lookup takes no parameters, so null means no body is sent.
			return null;
		}

		/// <summary>
		/// API：共通チャットチャンネル情報：レスポンスのデシリアライズ
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// ApiResponse casts Response to ChatChannelResponse, so the two types must stay the
			// same.
			Response = tf_serializer.Deserialize<ChatChannelResponse>(bytes);
		}

		/// <summary>
		/// API：共通チャットチャンネル情報：API レスポンス
		/// </summary>
		public ChatChannelResponse ApiResponse => (ChatChannelResponse)Response;

		/// <summary>
		/// コールバック：受信データからAPIのプロパティ値を設定
		/// </summary>
		protected override void onSetParameter(IDictionary response)
		{
		}

		#endregion
	}
}
