/*
 * Handles "character/update_face". The constructor keeps a request carrying a character_face
 * value, and Serialize encodes it with MessagePack. Deserialize decodes the reply into a
 * CharacterUpdateFaceResponse stored in the inherited Response, and ApiResponse returns that
 * typed.
 */
using System.Collections;

namespace LANRIVEX.Api
{
	/// <summary>
	/// API：顔変更
	/// </summary>
	public class ApiCharacterUpdateFace : ApiBase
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
		public ApiCharacterUpdateFace(CharacterUpdateFaceRequest request)
		{
			// The face data is read only at serialize time; later edits before sending are
			// included.
			Request = request;
			Url = "character/update_face";
		}

		/// <summary>
		/// リクエスト
		/// </summary>
		public CharacterUpdateFaceRequest Request { get; private set; }

		/// <summary>
		/// API：顔変更：リクエストのシリアライズ
		/// </summary>
		/// <returns></returns>
		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// One message is produced with the "character_face" entry.
			return tf_serializer.Serialize(this.Request);
		}

		/// <summary>
		/// API：顔変更：レスポンスのデシリアライズ
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// The payload class is empty, so no changed character is returned; callers keep their
			// own copy of the face data.
			Response = tf_serializer.Deserialize<CharacterUpdateFaceResponse>(bytes);
		}

		/// <summary>
		/// API：顔変更：API レスポンス
		/// </summary>
		public CharacterUpdateFaceResponse ApiResponse => (CharacterUpdateFaceResponse)Response;

		/// <summary>
		/// コールバック：受信データからAPIのプロパティ値を設定
		/// </summary>
		protected override void onSetParameter(IDictionary response)
		{
		}

		#endregion
	}
}
