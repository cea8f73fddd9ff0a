/*
 * Carries the guild id for rejecting a guild invitation, sent under the wire key guild_id; if
 * never set, it stays 0.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildMembershipInvitationRejectRequest
	{
		public GuildMembershipInvitationRejectRequest()
		{
		}

		[SerializeInfo("guild_id", false)]
		public int GuildId{ get; set; }
	}
}
