/*
 * Decodes the guard reply into an empty data type under response, so none of its content is kept.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class ItemGuardResponseData
	{
		public ItemGuardResponseData()
		{
		}
	}
}

namespace LANRIVEX.Api
{
	[Serializable()]
	public class ItemGuardResponse : ApiResponseBase
	{
		public ItemGuardResponse()
		{
		}
		
		[SerializeInfo("response", true)]
		public ItemGuardResponseData Value { get; set; }
	}
}
