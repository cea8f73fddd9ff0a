using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// リクエスト
	/// </summary>
	[Serializable]
	public class CharacterEquipCostumeRequest
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// キャラクター着せ替えの装備情報
		/// </summary>
		[Belterio.Serialization.SerializeInfo("character_costume_equipment", false)]
		public CharacterCostumeEquipment CharacterCostumeEquipment { get; set; }
		#endregion
	}
}
