/*
 * Decodes the requested users reply. The response entry becomes GuildRequestedUsersResponseData,
 * which holds the entries under users as a list of Friend objects.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildRequestedUsersResponseData
	{
		public GuildRequestedUsersResponseData()
		{
		}

		[SerializeInfo("users", false)]
		public List<Friend> Users{ get; set; }
	}
}

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildRequestedUsersResponse : ApiResponseBase
	{
		public GuildRequestedUsersResponse()
		{
		}
		
		[SerializeInfo("response", true)]
		public GuildRequestedUsersResponseData Value { get; set; }
	}
}
