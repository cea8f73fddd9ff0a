/*
 * Decodes the request reject reply. The response entry maps to a data type with no properties, so
 * nothing from it is kept beyond the object itself.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildMembershipRequestRejectResponseData
	{
		public GuildMembershipRequestRejectResponseData()
		{
		}
	}
}

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildMembershipRequestRejectResponse : ApiResponseBase
	{
		public GuildMembershipRequestRejectResponse()
		{
		}
		
		[SerializeInfo("response", true)]
		public GuildMembershipRequestRejectResponseData Value { get; set; }
	}
}
