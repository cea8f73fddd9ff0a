/*
 * Decodes the membership apply reply: the response entry becomes
 * GuildMembershipRequestApplyResponseData. Its guild key fills GuildNullable, and Guild is a
 * getter-only alias returning that same reference.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildMembershipRequestApplyResponseData
	{
		public GuildMembershipRequestApplyResponseData()
		{
		}

		// ギルド新規作成時はnullが返却される
		[SerializeInfo("guild", false)]
		public Guild GuildNullable { get; set; }

		// ギルド新規作成時はnullが返却される
		public Guild Guild { get { return this.GuildNullable; } }
	}
}

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildMembershipRequestApplyResponse : ApiResponseBase
	{
		public GuildMembershipRequestApplyResponse()
		{
		}
		
		[SerializeInfo("response", true)]
		public GuildMembershipRequestApplyResponseData Value { get; set; }
	}
}
