using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// データ
	/// </summary>
	[Serializable]
	public class CreateGuildResponseData
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// ギルド情報
		/// </summary>
		[Belterio.Serialization.SerializeInfo("guild", false)]
		public Guild Guild { get; set; }
		#endregion

		#region メソッド

		#endregion
	}

	/// <summary>
	/// ギルド生成
	/// </summary>
	[Serializable]
	public class CreateGuildResponse : ApiResponseBase
	{
		#region フィールド

		#endregion

		#region プロパティ

		/// <summary>
		/// データ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public CreateGuildResponseData Value { get; set; }

		#endregion

		#region メソッド

		#endregion
	}
}
