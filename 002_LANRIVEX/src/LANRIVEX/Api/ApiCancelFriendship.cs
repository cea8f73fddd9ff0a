/*
 * Handles the "friendship/cancel" call. The constructor keeps a request whose friend_codes list
 * lets several codes go in one call. Serialize encodes that request with MessagePack, and
 * Deserialize decodes the reply into a CancelFriendshipResponse held in the inherited Response for
 * ApiResponse to return.
 */
using System.Collections;

namespace LANRIVEX.Api
{
	/// <summary>
	/// API：キャンセルリクエスト
	/// </summary>
	public class ApiCancelFriendship : ApiBase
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
		public ApiCancelFriendship(CancelFriendshipRequest request)
		{
			// Stored as given; no check is made here for a null or empty FriendCodes list.
			Request = request;
			Url = "friendship/cancel";
		}

		/// <summary>
		/// リクエスト
		/// </summary>
		public CancelFriendshipRequest Request { get; private set; }

		/// <summary>
		/// API：キャンセルリクエスト：リクエストのシリアライズ
		/// </summary>
		/// <returns></returns>
		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// The whole list is encoded in one message under the "friend_codes" key.
			return tf_serializer.Serialize(this.Request);
		}

		/// <summary>
		/// API：キャンセルリクエスト：レスポンスのデシリアライズ
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// The payload class is empty, so the reply carries no data past what the base response
			// type defines.
			Response = tf_serializer.Deserialize<CancelFriendshipResponse>(bytes);
		}

		/// <summary>
		/// API：キャンセルリクエスト：API レスポンス
		/// </summary>
		public CancelFriendshipResponse ApiResponse => (CancelFriendshipResponse)Response;

		/// <summary>
		/// コールバック：受信データからAPIのプロパティ値を設定
		/// </summary>
		protected override void onSetParameter(IDictionary response)
		{
		}

		#endregion
	}
}
