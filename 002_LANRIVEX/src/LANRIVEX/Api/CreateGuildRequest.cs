using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// リクエスト
	/// </summary>
	[Serializable]
	public class CreateGuildRequest
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// ギルド名
		/// </summary>
		[Belterio.Serialization.SerializeInfo("name", false)]
		public string Name { get; set; }
		#endregion
	}
}
