/*
 * Drives "character/equip_costume". The constructor stores a request with one
 * character_costume_equipment value, and Serialize encodes it with MessagePack. Deserialize
 * decodes the reply into a CharacterEquipCostumeResponse whose payload returns the affected
 * character. It is stored in the inherited Response, and ApiResponse exposes it typed.
 */
using System.Collections;

namespace LANRIVEX.Api
{
	/// <summary>
	/// API：着せ替えキャラクター装備
	/// </summary>
	public class ApiCharacterEquipCostume : ApiBase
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
		public ApiCharacterEquipCostume(CharacterEquipCostumeRequest request)
		{
			// The costume data is held until Serialize; this class does not validate it.
			Request = request;
			Url = "character/equip_costume";
		}

		/// <summary>
		/// リクエスト
		/// </summary>
		public CharacterEquipCostumeRequest Request { get; private set; }

		/// <summary>
		/// API：着せ替えキャラクター装備：リクエストのシリアライズ
		/// </summary>
		/// <returns></returns>
		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// The nested CharacterCostumeEquipment is encoded under "character_costume_equipment".
			return tf_serializer.Serialize(this.Request);
		}

		/// <summary>
		/// API：着せ替えキャラクター装備：レスポンスのデシリアライズ
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// The updated Character comes back at Value.Character for callers to apply.
			Response = tf_serializer.Deserialize<CharacterEquipCostumeResponse>(bytes);
		}

		/// <summary>
		/// API：着せ替えキャラクター装備：API レスポンス
		/// </summary>
		public CharacterEquipCostumeResponse ApiResponse => (CharacterEquipCostumeResponse)Response;

		/// <summary>
		/// コールバック：受信データからAPIのプロパティ値を設定
		/// </summary>
		protected override void onSetParameter(IDictionary response)
		{
		}

		#endregion
	}
}
