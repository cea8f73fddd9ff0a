/*
 * Sends "character/change_visible_equipment". The request names a job_code and a
 * visible_head_equipment flag, and Serialize encodes both with MessagePack. Deserialize decodes
 * the reply into a CharacterChangeVisibleEquipmentResponse, whose payload holds the updated
 * character. It is stored in the inherited Response, and ApiResponse returns it typed.
 */
using System.Collections;

namespace LANRIVEX.Api
{
	/// <summary>
	/// API：男性の表示装備変更
	/// </summary>
	public class ApiCharacterChangeVisibleEquipment : ApiBase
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
		public ApiCharacterChangeVisibleEquipment(CharacterChangeVisibleEquipmentRequest request)
		{
			// Both fields are read at serialize time; the bool defaults to false when it is not
			// set.
			Request = request;
			Url = "character/change_visible_equipment";
		}

		/// <summary>
		/// リクエスト
		/// </summary>
		public CharacterChangeVisibleEquipmentRequest Request { get; private set; }

		/// <summary>
		/// API：男性の表示装備変更：リクエストのシリアライズ
		/// </summary>
		/// <returns></returns>
		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// Produces one message carrying "job_code" and "visible_head_equipment".
			return tf_serializer.Serialize(this.Request);
		}

		/// <summary>
		/// API：男性の表示装備変更：レスポンスのデシリアライズ
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// The updated Character arrives under "response" then "character", so callers can
			// refresh local state from it.
			Response = tf_serializer.Deserialize<CharacterChangeVisibleEquipmentResponse>(bytes);
		}

		/// <summary>
		/// API：男性の表示装備変更：API レスポンス
		/// </summary>
		public CharacterChangeVisibleEquipmentResponse ApiResponse => (CharacterChangeVisibleEquipmentResponse)Response;

		/// <summary>
		/// コールバック：受信データからAPIのプロパティ値を設定
		/// </summary>
		protected override void onSetParameter(IDictionary response)
		{
		}

		#endregion
	}
}
