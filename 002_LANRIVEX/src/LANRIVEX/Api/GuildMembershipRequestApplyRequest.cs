/*
 * Carries the id of the guild being applied to, sent under guild_id; if never set, it stays 0.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildMembershipRequestApplyRequest
	{
		public GuildMembershipRequestApplyRequest()
		{
		}

		[SerializeInfo("guild_id", false)]
		public int GuildId{ get; set; }
	}
}
