/*
 * Carries the guild id for cancelling a membership request, sent as guild_id.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildMembershipRequestCancelRequest
	{
		public GuildMembershipRequestCancelRequest()
		{
		}

		[SerializeInfo("guild_id", false)]
		public int GuildId{ get; set; }
	}
}
