/*
 * Wraps "character/equip_all", which changes several characters' equipment at once. The request
 * carries a character_equipments list, encoded with MessagePack by Serialize. Deserialize decodes
 * the reply into a CharacterEquipAllResponse holding a characters list. It is stored in the
 * inherited Response for ApiResponse.
 */
using System.Collections;

namespace LANRIVEX.Api
{
	/// <summary>
	/// API：一括装備変更
	/// </summary>
	public class ApiCharacterEquipAll : ApiBase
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
		public ApiCharacterEquipAll(CharacterEquipAllRequest request)
		{
			// The list is kept by reference and read only when Serialize runs.
			Request = request;
			Url = "character/equip_all";
		}

		/// <summary>
		/// リクエスト
		/// </summary>
		public CharacterEquipAllRequest Request { get; private set; }

		/// <summary>
		/// API：一括装備変更：リクエストのシリアライズ
		/// </summary>
		/// <returns></returns>
		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// Every list entry is encoded in one message under "character_equipments".
			return tf_serializer.Serialize(this.Request);
		}

		/// <summary>
		/// API：一括装備変更：レスポンスのデシリアライズ
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// The reply's Value.Characters list holds the resulting characters.
			Response = tf_serializer.Deserialize<CharacterEquipAllResponse>(bytes);
		}

		/// <summary>
		/// API：一括装備変更：API レスポンス
		/// </summary>
		public CharacterEquipAllResponse ApiResponse => (CharacterEquipAllResponse)Response;

		/// <summary>
		/// コールバック：受信データからAPIのプロパティ値を設定
		/// </summary>
		protected override void onSetParameter(IDictionary response)
		{
		}

		#endregion
	}
}
