/*
 * Decodes the stacked items reply. The response entry becomes InventoryStackedItemsResponseData,
 * whose stacked_items key fills a list of StackedItem objects for ApiInventoryStackedItems to
 * expose.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class InventoryStackedItemsResponseData
	{
		public InventoryStackedItemsResponseData()
		{
		}
		
		[SerializeInfo("stacked_items", false)]
		public List<StackedItem> StackedItems { get; set; }
	}
}

namespace LANRIVEX.Api
{
	[Serializable()]
	public class InventoryStackedItemsResponse : ApiResponseBase
	{
		public InventoryStackedItemsResponse()
		{
		}
		
		[SerializeInfo("response", true)]
		public InventoryStackedItemsResponseData Value { get; set; }
	}
}
