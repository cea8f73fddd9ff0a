/*
 * Carries a guild's text fields and its recruitment and initiation codes for the status update
 * call.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildStatusRequest
	{
		public GuildStatusRequest()
		{
		}
		
		/// <summary>
		/// Strings left unset stay null, and the two int settings default to 0, which is outside
		/// their listed codes.
		/// </summary>
		[SerializeInfo("name", false)]
		public string Name { get; set; }

		[SerializeInfo("introduction", false)]
		public string Introduction { get; set; }

		[SerializeInfo("information", false)]
		public string Information { get; set; }

		// 1 : 加入申請
		// 2 : 加入不可
		// 3 : 招待のみ
		[SerializeInfo("recruitment", false)]
		public int Recruitment { get; set; }

		// 1 : 審査制
		// 2 : 審査不要
		[SerializeInfo("initiation", false)]
		public int Initiation { get; set; }
	}
}
