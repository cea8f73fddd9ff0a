using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// データ
	/// </summary>
	[Serializable]
	public class CharacterChangeLeaderResponseData
	{
		#region フィールド

		#endregion

		#region プロパティ
		#endregion

		#region メソッド

		#endregion
	}

	/// <summary>
	/// リーダー変更
	/// </summary>
	[Serializable]
	public class CharacterChangeLeaderResponse : ApiResponseBase
	{
		#region フィールド

		#endregion

		#region プロパティ

		/// <summary>
		/// データ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public CharacterChangeLeaderResponseData Value { get; set; }

		#endregion

		#region メソッド

		#endregion
	}
}
