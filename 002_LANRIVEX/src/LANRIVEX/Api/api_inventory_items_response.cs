/*
 * Decodes the inventory items reply. The response entry becomes InventoryItemsResponseData, which
 * holds the items key as a list of Item objects.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class InventoryItemsResponseData
	{
		public InventoryItemsResponseData()
		{
		}
		
		[SerializeInfo("items", false)]
		public List<Item> Items { get; set; }
	}
}

namespace LANRIVEX.Api
{
	[Serializable()]
	public class InventoryItemsResponse : ApiResponseBase
	{
		public InventoryItemsResponse()
		{
		}
		
		[SerializeInfo("response", true)]
		public InventoryItemsResponseData Value { get; set; }
	}
}
