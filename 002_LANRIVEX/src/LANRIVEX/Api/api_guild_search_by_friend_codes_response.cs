/*
 * Decodes the friend-code search reply. The response entry becomes
 * GuildSearchByFriendCodesResponseData, whose affiliation_guilds key fills a list of
 * AffiliationGuild objects.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildSearchByFriendCodesResponseData
	{
		public GuildSearchByFriendCodesResponseData()
		{
		}

		[SerializeInfo("affiliation_guilds", false)]
		public List<AffiliationGuild> AffiliationGuilds{ get; set; }
	}
}

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildSearchByFriendCodesResponse : ApiResponseBase
	{
		public GuildSearchByFriendCodesResponse()
		{
		}
		
		[SerializeInfo("response", true)]
		public GuildSearchByFriendCodesResponseData Value { get; set; }
	}
}
