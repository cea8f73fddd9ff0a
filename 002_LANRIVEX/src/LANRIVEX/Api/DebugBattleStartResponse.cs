using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// データ
	/// </summary>
	[Serializable]
	public class DebugBattleStartResponseData
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// バトル開始情報
		/// </summary>
		[Belterio.Serialization.SerializeInfo("battle_start_info", false)]
		public BattleStartInfo BattleStartInfo { get; set; }
		#endregion

		#region メソッド

		#endregion
	}

	/// <summary>
	/// デバッグバトルスタート
	/// </summary>
	[Serializable]
	public class DebugBattleStartResponse : ApiResponseBase
	{
		#region フィールド

		#endregion

		#region プロパティ

		/// <summary>
		/// データ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public DebugBattleStartResponseData Value { get; set; }

		#endregion

		#region メソッド

		#endregion
	}
}
