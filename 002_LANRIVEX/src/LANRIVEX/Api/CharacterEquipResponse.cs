using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// データ
	/// </summary>
	[Serializable]
	public class CharacterEquipResponseData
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
	/// キャラクター装備変更
	/// </summary>
	[Serializable]
	public class CharacterEquipResponse : ApiResponseBase
	{
		#region フィールド

		#endregion

		#region プロパティ

		/// <summary>
		/// データ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public CharacterEquipResponseData Value { get; set; }

		#endregion

		#region メソッド

		#endregion
	}
}
