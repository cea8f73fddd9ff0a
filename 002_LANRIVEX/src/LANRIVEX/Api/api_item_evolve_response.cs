/*
 * Decodes the evolve reply. The response entry becomes ItemEvolveResponseData, which holds the
 * cost and gold keys as 32-bit ints.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class ItemEvolveResponseData
	{
		public ItemEvolveResponseData()
		{
		}
		
		[SerializeInfo("cost", false)]
		public int Cost { get; set; }
		
		[SerializeInfo("gold", false)]
		public int Gold { get; set; }
	}
}

namespace LANRIVEX.Api
{
	[Serializable()]
	public class ItemEvolveResponse : ApiResponseBase
	{
		public ItemEvolveResponse()
		{
		}
		
		[SerializeInfo("response", true)]
		public ItemEvolveResponseData Value { get; set; }
	}
}
