/*
 * Decodes the status update reply into an empty data type under response, so none of its content
 * is kept.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildStatusResponseData
	{
		public GuildStatusResponseData()
		{
		}
	}
}

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildStatusResponse : ApiResponseBase
	{
		public GuildStatusResponse()
		{
		}
		
		[SerializeInfo("response", true)]
		public GuildStatusResponseData Value { get; set; }
	}
}
