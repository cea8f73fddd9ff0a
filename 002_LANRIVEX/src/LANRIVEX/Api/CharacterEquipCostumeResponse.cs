using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// データ
	/// </summary>
	[Serializable]
	public class CharacterEquipCostumeResponseData
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// キャラクター
		/// </summary>
		[Belterio.Serialization.SerializeInfo("character", false)]
		public Character Character { get; set; }
		#endregion

		#region メソッド

		#endregion
	}

	/// <summary>
	/// 着せ替えキャラクター装備
	/// </summary>
	[Serializable]
	public class CharacterEquipCostumeResponse : ApiResponseBase
	{
		#region フィールド

		#endregion

		#region プロパティ

		/// <summary>
		/// データ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public CharacterEquipCostumeResponseData Value { get; set; }

		#endregion

		#region メソッド

		#endregion
	}
}
