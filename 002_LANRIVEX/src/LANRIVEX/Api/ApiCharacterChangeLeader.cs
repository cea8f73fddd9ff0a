/*
 * Performs the "character/change_leader" call. The constructor keeps a request with the job_code
 * of the class to make leader. Serialize encodes that request with MessagePack, and Deserialize
 * decodes the reply into a CharacterChangeLeaderResponse. The response is kept in the inherited
 * Response for typed access via ApiResponse.
 */
using System.Collections;

namespace LANRIVEX.Api
{
	/// <summary>
	/// API：リーダー変更
	/// </summary>
	public class ApiCharacterChangeLeader : ApiBase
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
		public ApiCharacterChangeLeader(CharacterChangeLeaderRequest request)
		{
			// JobCode is an int; this class passes it through without checking its range.
			Request = request;
			Url = "character/change_leader";
		}

		/// <summary>
		/// リクエスト
		/// </summary>
		public CharacterChangeLeaderRequest Request { get; private set; }

		/// <summary>
		/// API：リーダー変更：リクエストのシリアライズ
		/// </summary>
		/// <returns></returns>
		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// Encodes the request into a map holding the one "job_code" entry.
			return tf_serializer.Serialize(this.Request);
		}

		/// <summary>
		/// API：リーダー変更：レスポンスのデシリアライズ
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// The payload class is empty, so callers learn only what the base response type
			// carries.
			Response = tf_serializer.Deserialize<CharacterChangeLeaderResponse>(bytes);
		}

		/// <summary>
		/// API：リーダー変更：API レスポンス
		/// </summary>
		public CharacterChangeLeaderResponse ApiResponse => (CharacterChangeLeaderResponse)Response;

		/// <summary>
		/// コールバック：受信データからAPIのプロパティ値を設定
		/// </summary>
		protected override void onSetParameter(IDictionary response)
		{
		}

		#endregion
	}
}
