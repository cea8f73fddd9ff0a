using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
	/// <summary>
	/// データ
	/// </summary>
	[Serializable]
	public class CharacterListResponseData
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// キャラクター一覧（男性・女性）
		/// </summary>
		[Belterio.Serialization.SerializeInfo("characters", false)]
		public List<Character> Characters { get; set; }
		#endregion

		#region メソッド

		#endregion
	}

	/// <summary>
	/// キャラクター全兵科一覧
	/// </summary>
	[Serializable]
	public class CharacterListResponse : ApiResponseBase
	{
		#region フィールド

		#endregion

		#region プロパティ

		/// <summary>
		/// データ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public CharacterListResponseData Value { get; set; }

		#endregion

		#region メソッド

		#endregion
	}
}
