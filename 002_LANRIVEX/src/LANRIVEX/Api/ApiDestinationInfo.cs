/*
 * Handles "destination/info". The constructor stores a request carrying version and platform
 * strings. Serialize encodes that request with MessagePack, and Deserialize decodes the reply
 * bytes into a DestinationInfoResponse. That response is stored in the inherited Response, and
 * ApiResponse returns it typed.
 */
using System.Collections;

namespace LANRIVEX.Api
{
	/// <summary>
	/// API：各種サーバー情報（リダイレクト先取得用）
	/// </summary>
	public class ApiDestinationInfo : ApiBase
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
		public ApiDestinationInfo(DestinationInfoRequest request)
		{
			// Both strings are kept as given; null values are not replaced here.
			Request = request;
			Url = "destination/info";
		}

		/// <summary>
		/// リクエスト
		/// </summary>
		public DestinationInfoRequest Request { get; private set; }

		/// <summary>
		/// API：各種サーバー情報（リダイレクト先取得用）：リクエストのシリアライズ
		/// </summary>
		/// <returns></returns>
		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// Encodes "version" and "platform" together in one message.
			return tf_serializer.Serialize(this.Request);
		}

		/// <summary>
		/// API：各種サーバー情報（リダイレクト先取得用）：レスポンスのデシリアライズ
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// Decoding targets DestinationInfoResponse; bytes of another shape follow whatever the
			// serializer does on a mismatch.
			Response = tf_serializer.Deserialize<DestinationInfoResponse>(bytes);
		}

		/// <summary>
		/// API：各種サーバー情報（リダイレクト先取得用）：API レスポンス
		/// </summary>
		public DestinationInfoResponse ApiResponse => (DestinationInfoResponse)Response;

		/// <summary>
		/// コールバック：受信データからAPIのプロパティ値を設定
		/// </summary>
		protected override void onSetParameter(IDictionary response)
		{
		}

		#endregion
	}
}
