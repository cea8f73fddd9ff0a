using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
	/// <summary>
	/// リクエスト
	/// </summary>
	[Serializable]
	public class CharacterEquipAllRequest
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// キャラクター装備情報リスト
		/// </summary>
		[Belterio.Serialization.SerializeInfo("character_equipments", false)]
		public List<CharacterEquipment> CharacterEquipments { get; set; }
		#endregion
	}
}
