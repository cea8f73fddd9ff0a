/*
 * Decodes the membership request list reply. GuildMembershipRequestListResponse reads the response
 * entry into GuildMembershipRequestListResponseData, which holds a list of GuildSummary objects
 * under guild_summaries.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildMembershipRequestListResponseData
	{
		public GuildMembershipRequestListResponseData()
		{
		}

		[SerializeInfo("guild_summaries", false)]
		public List<GuildSummary> GuildSummaries{ get; set; }
	}
}

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildMembershipRequestListResponse : ApiResponseBase
	{
		public GuildMembershipRequestListResponse()
		{
		}
		
		[SerializeInfo("response", true)]
		public GuildMembershipRequestListResponseData Value { get; set; }
	}
}
