/*
 * Decodes the guild show reply. The response entry becomes GuildShowResponseData, its guild key
 * fills GuildNullable, and Guild returns that same reference.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildShowResponseData
	{
		public GuildShowResponseData()
		{
		}

		// 所属ギルドがない場合はnull
		[SerializeInfo("guild", false)]
		public Guild GuildNullable { get; set; }

		// 所属ギルドがない場合はnull
		public Guild Guild { get { return this.GuildNullable; } }
	}
}

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildShowResponse : ApiResponseBase
	{
		public GuildShowResponse()
		{
		}
		
		[SerializeInfo("response", true)]
		public GuildShowResponseData Value { get; set; }
	}
}
