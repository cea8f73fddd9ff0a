/*
 * Carries the id of the guild to show, sent as guild_id.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildShowRequest
	{
		public GuildShowRequest()
		{
		}
		
		[SerializeInfo("guild_id", false)]
		public int GuildId { get; set; }
	}
}
