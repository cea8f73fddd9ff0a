using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
	/// <summary>
	/// データ
	/// </summary>
	[Serializable]
	public class CharacterEquipAllResponseData
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// キャラクター
		/// </summary>
		[Belterio.Serialization.SerializeInfo("characters", false)]
		public List<Character> Characters { get; set; }
		#endregion

		#region メソッド

		#endregion
	}

	/// <summary>
	/// 一括装備変更
	/// </summary>
	[Serializable]
	public class CharacterEquipAllResponse : ApiResponseBase
	{
		#region フィールド

		#endregion

		#region プロパティ

		/// <summary>
		/// データ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public CharacterEquipAllResponseData Value { get; set; }

		#endregion

		#region メソッド

		#endregion
	}
}
