/*
 * Decodes the request accept reply. The response entry maps to an empty data type, so nothing from
 * it is kept beyond the object itself.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildMembershipRequestAcceptResponseData
	{
		public GuildMembershipRequestAcceptResponseData()
		{
		}
	}
}

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildMembershipRequestAcceptResponse : ApiResponseBase
	{
		public GuildMembershipRequestAcceptResponse()
		{
		}
		
		[SerializeInfo("response", true)]
		public GuildMembershipRequestAcceptResponseData Value { get; set; }
	}
}
