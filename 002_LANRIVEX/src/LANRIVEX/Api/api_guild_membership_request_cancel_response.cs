/*
 * Decodes the request cancel reply. Its data type declares no properties, so Value keeps nothing
 * from the response entry beyond the object itself.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildMembershipRequestCancelResponseData
	{
		public GuildMembershipRequestCancelResponseData()
		{
		}
	}
}

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildMembershipRequestCancelResponse : ApiResponseBase
	{
		public GuildMembershipRequestCancelResponse()
		{
		}
		
		[SerializeInfo("response", true)]
		public GuildMembershipRequestCancelResponseData Value { get; set; }
	}
}
