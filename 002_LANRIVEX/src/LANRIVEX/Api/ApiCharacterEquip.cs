/*
 * Wraps "character/equip" for one character. The constructor stores a request holding a single
 * character_equipment entry, and Serialize encodes it with MessagePack. Deserialize decodes the
 * reply into a CharacterEquipResponse, whose payload returns the resulting character. It is stored
 * in the inherited Response for ApiResponse.
 */
using System.Collections;

namespace LANRIVEX.Api
{
	/// <summary>
	/// API：キャラクター装備変更
	/// </summary>
	public class ApiCharacterEquip : ApiBase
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
		public ApiCharacterEquip(CharacterEquipRequest request)
		{
			// Only one equipment set goes in per call; ApiCharacterEquipAll sends a list.
			Request = request;
			Url = "character/equip";
		}

		/// <summary>
		/// リクエスト
		/// </summary>
		public CharacterEquipRequest Request { get; private set; }

		/// <summary>
		/// API：キャラクター装備変更：リクエストのシリアライズ
		/// </summary>
		/// <returns></returns>
		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// The nested CharacterEquipment is encoded under the "character_equipment" key.
			return tf_serializer.Serialize(this.Request);
		}

		/// <summary>
		/// API：キャラクター装備変更：レスポンスのデシリアライズ
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// The changed Character is found at Value.Character in the decoded reply.
			Response = tf_serializer.Deserialize<CharacterEquipResponse>(bytes);
		}

		/// <summary>
		/// API：キャラクター装備変更：API レスポンス
		/// </summary>
		public CharacterEquipResponse ApiResponse => (CharacterEquipResponse)Response;

		/// <summary>
		/// コールバック：受信データからAPIのプロパティ値を設定
		/// </summary>
		protected override void onSetParameter(IDictionary response)
		{
		}

		#endregion
	}
}
