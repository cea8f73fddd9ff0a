using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	/// <summary>
	/// レスポンスの基底クラス。派生クラスは "response" に本体を持つ。
	/// </summary>
	[Serializable]
	public class ApiResponseBase
	{
		/// <summary>
		/// エラーコード（成功時は無く 0）
		/// </summary>
		[SerializeInfo("error_code", true)]
		public int ErrorCode { get; set; }

		/// <summary>
		/// 達成したミッションなどの通知
		/// </summary>
		[SerializeInfo("notifications", true)]
		public Notifications Notifications { get; set; }
	}
}
