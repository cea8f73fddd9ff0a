using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// リクエスト
	/// </summary>
	[Serializable]
	public class DebugBattleStartRequest
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// ステージID
		/// </summary>
		[Belterio.Serialization.SerializeInfo("master_stage_id", false)]
		public int MasterStageId { get; set; }
		/// <summary>
		/// 部隊のグループID
		/// </summary>
		[Belterio.Serialization.SerializeInfo("group_id", false)]
		public int GroupId { get; set; }
		#endregion
	}
}
