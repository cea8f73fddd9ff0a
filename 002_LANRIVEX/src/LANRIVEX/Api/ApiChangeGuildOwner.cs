/*
 * Runs the "guild/change_owner" call. The constructor stores a request carrying the friend_code of
 * the member who is to receive ownership. Serialize encodes it with MessagePack, and Deserialize
 * decodes the reply into a ChangeGuildOwnerResponse. That response is stored in the inherited
 * Response and read typed through ApiResponse.
 */
using System.Collections;

namespace LANRIVEX.Api
{
	/// <summary>
	/// API：ギルドマスター移行
	/// </summary>
	public class ApiChangeGuildOwner : ApiBase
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
		public ApiChangeGuildOwner(ChangeGuildOwnerRequest request)
		{
			// The request is only read when Serialize runs, so it must be filled in before then.
			Request = request;
			Url = "guild/change_owner";
		}

		/// <summary>
		/// リクエスト
		/// </summary>
		public ChangeGuildOwnerRequest Request { get; private set; }

		/// <summary>
		/// API：ギルドマスター移行：リクエストのシリアライズ
		/// </summary>
		/// <returns></returns>
		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// The single friend_code string is sent under the "friend_code" key.
			return tf_serializer.Serialize(this.Request);
		}

		/// <summary>
		/// API：ギルドマスター移行：レスポンスのデシリアライズ
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// The payload class under "response" declares nothing, so no new guild state comes
			// back.
			Response = tf_serializer.Deserialize<ChangeGuildOwnerResponse>(bytes);
		}

		/// <summary>
		/// API：ギルドマスター移行：API レスポンス
		/// </summary>
		public ChangeGuildOwnerResponse ApiResponse => (ChangeGuildOwnerResponse)Response;

		/// <summary>
		/// コールバック：受信データからAPIのプロパティ値を設定
		/// </summary>
		protected override void onSetParameter(IDictionary response)
		{
		}

		#endregion
	}
}
