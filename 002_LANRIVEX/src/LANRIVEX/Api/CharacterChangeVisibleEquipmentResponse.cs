using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// データ
	/// </summary>
	[Serializable]
	public class CharacterChangeVisibleEquipmentResponseData
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// キャラクター
		/// </summary>
		[Belterio.Serialization.SerializeInfo("character", false)]
		public Character Character { get; set; }
		#endregion

		#region メソッド

		#endregion
	}

	/// <summary>
	/// 男性の表示装備変更
	/// </summary>
	[Serializable]
	public class CharacterChangeVisibleEquipmentResponse : ApiResponseBase
	{
		#region フィールド

		#endregion

		#region プロパティ

		/// <summary>
		/// データ
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public CharacterChangeVisibleEquipmentResponseData Value { get; set; }

		#endregion

		#region メソッド

		#endregion
	}
}
