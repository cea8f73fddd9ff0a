using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// リクエスト
	/// </summary>
	[Serializable]
	public class CharacterEquipRequest
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// キャラクター装備情報
		/// </summary>
		[Belterio.Serialization.SerializeInfo("character_equipment", false)]
		public CharacterEquipment CharacterEquipment { get; set; }
		#endregion
	}
}
