using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// リクエスト
	/// </summary>
	[Serializable]
	public class CharacterChangeLeaderRequest
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// 変更しようとする兵科コード
		/// </summary>
		[Belterio.Serialization.SerializeInfo("job_code", false)]
		public int JobCode { get; set; }
		#endregion
	}
}
