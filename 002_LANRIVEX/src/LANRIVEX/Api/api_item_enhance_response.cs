/*
 * Decodes the enhance reply. The response entry becomes ItemEnhanceResponseData, holding the
 * excellent flag, the returned Item, and the cost and gold amounts as 32-bit ints.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class ItemEnhanceResponseData
	{
		public ItemEnhanceResponseData()
		{
		}
		
		[SerializeInfo("excellent", false)]
		public bool Excellent { get; set; }
		
		[SerializeInfo("item", false)]
		public Item Item { get; set; }
		
		[SerializeInfo("cost", false)]
		public int Cost { get; set; }
		
		[SerializeInfo("gold", false)]
		public int Gold { get; set; }
	}
}

namespace LANRIVEX.Api
{
	[Serializable()]
	public class ItemEnhanceResponse : ApiResponseBase
	{
		public ItemEnhanceResponse()
		{
		}
		
		[SerializeInfo("response", true)]
		public ItemEnhanceResponseData Value { get; set; }
	}
}
