using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// リクエスト
	/// </summary>
	[Serializable]
	public class BattleStartTrainingRequest
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// ステージID
		/// </summary>
		[Belterio.Serialization.SerializeInfo("master_stage_id", false)]
		public int MasterStageId { get; set; }
		#endregion
	}
}
