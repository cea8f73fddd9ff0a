using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// データ
	/// </summary>
	[Serializable]
	public class CharacterUpdateFaceResponseData
	{
		#region フィールド

		#endregion

		#region プロパティ
		#endregion

		#region メソッド

		#endregion
	}

	/// <summary>
	/// 顔変更
	/// </summary>
	[Serializable]
	public class CharacterUpdateFaceResponse : ApiResponseBase
	{
		#region フィールド

		#endregion

		#region プロパティ

		/// <summary>
		/// データ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public CharacterUpdateFaceResponseData Value { get; set; }

		#endregion

		#region メソッド

		#endregion
	}
}
