using System;

namespace LANRIVEX.Api
{
	/// <summary>
	/// リクエスト
	/// </summary>
	[Serializable]
	public class CharacterUpdateVoiceRequest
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
		/// ボイスコード
		/// </summary>
		[Belterio.Serialization.SerializeInfo("voice_code", false)]
		public int VoiceCode { get; set; }
		#endregion
	}
}
