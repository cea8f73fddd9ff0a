/*
 * Drives the "blocking/block" call. The constructor keeps a request naming one friend_code,
 * Serialize encodes it with MessagePack, and Deserialize decodes the reply into a
 * BlockBlockingResponse. That response is stored in the inherited Response, where ApiResponse
 * reads it back typed.
 */
using System.Collections;

namespace LANRIVEX.Api
{
	/// <summary>
	/// API：ブロック
	/// </summary>
	public class ApiBlockBlocking : ApiBase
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
		public ApiBlockBlocking(BlockBlockingRequest request)
		{
			// Held until Serialize runs; nothing here checks that FriendCode is set.
			Request = request;
			Url = "blocking/block";
		}

		/// <summary>
		/// リクエスト
		/// </summary>
		public BlockBlockingRequest Request { get; private set; }

		/// <summary>
		/// API：ブロック：リクエストのシリアライズ
		/// </summary>
		/// <returns></returns>
		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// A fresh serializer is built on each call, so no encoder state is shared between
			// calls.
			return tf_serializer.Serialize(this.Request);
		}

		/// <summary>
		/// API：ブロック：レスポンスのデシリアライズ
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// The decoded data class declares no properties, so the reply's payload under
			// "response" holds no fields of its own.
			Response = tf_serializer.Deserialize<BlockBlockingResponse>(bytes);
		}

		/// <summary>
		/// API：ブロック：API レスポンス
		/// </summary>
		public BlockBlockingResponse ApiResponse => (BlockBlockingResponse)Response;

		/// <summary>
		/// コールバック：受信データからAPIのプロパティ値を設定
		/// </summary>
		protected override void onSetParameter(IDictionary response)
		{
		}

		#endregion
	}
}
