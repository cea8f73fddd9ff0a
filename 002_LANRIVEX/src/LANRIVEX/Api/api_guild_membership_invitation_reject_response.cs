/*
 * Decodes the invitation reject reply. Its data type has no properties, so Value keeps nothing
 * from the response entry beyond the object itself.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildMembershipInvitationRejectResponseData
	{
		public GuildMembershipInvitationRejectResponseData()
		{
		}
	}
}

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildMembershipInvitationRejectResponse : ApiResponseBase
	{
		public GuildMembershipInvitationRejectResponse()
		{
		}
		
		[SerializeInfo("response", true)]
		public GuildMembershipInvitationRejectResponseData Value { get; set; }
	}
}
