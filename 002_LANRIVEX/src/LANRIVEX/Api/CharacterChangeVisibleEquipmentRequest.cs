using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// リクエスト
	/// </summary>
	[Serializable]
	public class CharacterChangeVisibleEquipmentRequest
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// 兵科コード
		/// </summary>
		[Belterio.Serialization.SerializeInfo("job_code", false)]
		public int JobCode { get; set; }
		/// <summary>
		/// 頭部装備を表示するか
		/// </summary>
		[Belterio.Serialization.SerializeInfo("visible_head_equipment", false)]
		public bool VisibleHeadEquipment { get; set; }
		#endregion
	}
}
