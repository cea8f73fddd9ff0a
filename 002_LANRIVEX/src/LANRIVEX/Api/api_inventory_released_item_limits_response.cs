/*
 * Decodes the released item limits reply. The response entry becomes
 * InventoryReleasedItemLimitsResponseData, holding a Stones object under stones and a 32-bit count
 * under item_limit_count.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class InventoryReleasedItemLimitsResponseData
	{
		public InventoryReleasedItemLimitsResponseData()
		{
		}
		
		[SerializeInfo("stones", false)]
		public Stones Stones { get; set; }
		
		[SerializeInfo("item_limit_count", false)]
		public int ItemLimitCount { get; set; }
	}
}

namespace LANRIVEX.Api
{
	[Serializable()]
	public class InventoryReleasedItemLimitsResponse : ApiResponseBase
	{
		public InventoryReleasedItemLimitsResponse()
		{
		}
		
		[SerializeInfo("response", true)]
		public InventoryReleasedItemLimitsResponseData Value { get; set; }
	}
}
