/*
 * Runs "character/update_voice". The request names a job_code and the voice_code to apply to it,
 * and Serialize encodes both with MessagePack. Deserialize decodes the reply into a
 * CharacterUpdateVoiceResponse kept in the inherited Response, which ApiResponse returns typed.
 */
using System.Collections;

namespace LANRIVEX.Api
{
	/// <summary>
	/// API：ボイス変更
	/// </summary>
	public class ApiCharacterUpdateVoice : ApiBase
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
		public ApiCharacterUpdateVoice(CharacterUpdateVoiceRequest request)
		{
			// Both codes are ints; this class does not check that either is set or in range.
			Request = request;
			Url = "character/update_voice";
		}

		/// <summary>
		/// リクエスト
		/// </summary>
		public CharacterUpdateVoiceRequest Request { get; private set; }

		/// <summary>
		/// API：ボイス変更：リクエストのシリアライズ
		/// </summary>
		/// <returns></returns>
		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// Encodes "job_code" and "voice_code" together in one message.
			return tf_serializer.Serialize(this.Request);
		}

		/// <summary>
		/// API：ボイス変更：レスポンスのデシリアライズ
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// The decoded payload declares no fields, so the reply gives nothing beyond the base
			// response members.
			Response = tf_serializer.Deserialize<CharacterUpdateVoiceResponse>(bytes);
		}

		/// <summary>
		/// API：ボイス変更：API レスポンス
		/// </summary>
		public CharacterUpdateVoiceResponse ApiResponse => (CharacterUpdateVoiceResponse)Response;

		/// <summary>
		/// コールバック：受信データからAPIのプロパティ値を設定
		/// </summary>
		protected override void onSetParameter(IDictionary response)
		{
		}

		#endregion
	}
}
