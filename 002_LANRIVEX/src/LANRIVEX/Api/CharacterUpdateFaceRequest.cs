using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// リクエスト
	/// </summary>
	[Serializable]
	public class CharacterUpdateFaceRequest
	{
		#region フィールド

		#endregion

		#region プロパティ
		/// <summary>
		/// キャラクター顔の情報
		/// </summary>
		[Belterio.Serialization.SerializeInfo("character_face", false)]
		public CharacterFace CharacterFace { get; set; }
		#endregion
	}
}
