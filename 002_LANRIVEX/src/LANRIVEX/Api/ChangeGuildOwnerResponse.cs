using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// データ
	/// </summary>
	[Serializable]
	public class ChangeGuildOwnerResponseData
	{
		#region フィールド

		#endregion

		#region プロパティ
		#endregion

		#region メソッド

		#endregion
	}

	/// <summary>
	/// ギルドマスター移行
	/// </summary>
	[Serializable]
	public class ChangeGuildOwnerResponse : ApiResponseBase
	{
		#region フィールド

		#endregion

		#region プロパティ

		/// <summary>
		/// データ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public ChangeGuildOwnerResponseData Value { get; set; }

		#endregion

		#region メソッド

		#endregion
	}
}
