using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// データ
	/// </summary>
	[Serializable]
	public class BattleStartRouletteResponseData
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// バトル情報
		/// </summary>
		[Belterio.Serialization.SerializeInfo("battle_start_info", false)]
		public BattleStartInfo BattleStartInfo { get; set; }
		#endregion

		#region メソッド

		#endregion
	}

	/// <summary>
	/// バトル開始（ルーレット）
	/// </summary>
	[Serializable]
	public class BattleStartRouletteResponse : ApiResponseBase
	{
		#region フィールド

		#endregion

		#region プロパティ

		/// <summary>
		/// データ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public BattleStartRouletteResponseData Value { get; set; }

		#endregion

		#region メソッド

		#endregion
	}
}
