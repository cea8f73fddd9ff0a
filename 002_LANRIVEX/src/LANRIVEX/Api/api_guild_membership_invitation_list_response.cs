/*
 * Two types decode the invitation list reply. GuildMembershipInvitationListResponse reads the
 * response entry into GuildMembershipInvitationListResponseData, which holds a list of
 * GuildSummary objects under guild_summaries.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildMembershipInvitationListResponseData
	{
		public GuildMembershipInvitationListResponseData()
		{
		}

		[SerializeInfo("guild_summaries", false)]
		public List<GuildSummary> GuildSummaries{ get; set; }
	}
}

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildMembershipInvitationListResponse : ApiResponseBase
	{
		public GuildMembershipInvitationListResponse()
		{
		}
		
		[SerializeInfo("response", true)]
		public GuildMembershipInvitationListResponseData Value { get; set; }
	}
}
