using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// データ
	/// </summary>
	[Serializable]
	public class BattleStartTrainingResponseData
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// ボスバトル情報
		/// </summary>
		[Belterio.Serialization.SerializeInfo("battle_start_boss", false)]
		public BattleStartBoss BattleStartBoss { get; set; }
		#endregion

		#region メソッド

		#endregion
	}

	/// <summary>
	/// バトル開始（訓練生）
	/// </summary>
	[Serializable]
	public class BattleStartTrainingResponse : ApiResponseBase
	{
		#region フィールド

		#endregion

		#region プロパティ

		/// <summary>
		/// データ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public BattleStartTrainingResponseData Value { get; set; }

		#endregion

		#region メソッド

		#endregion
	}
}
