/*
 * Decodes the inventory jewels reply. The response entry becomes InventoryJewelsResponseData,
 * which holds the jewels key as a list of Jewel objects.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class InventoryJewelsResponseData
	{
		public InventoryJewelsResponseData()
		{
		}
		
		[SerializeInfo("jewels", false)]
		public List<Jewel> Jewels{ get; set; }
	}
}

namespace LANRIVEX.Api
{
	[Serializable()]
	public class InventoryJewelsResponse : ApiResponseBase
	{
		public InventoryJewelsResponse()
		{
		}
		
		[SerializeInfo("response", true)]
		public InventoryJewelsResponseData Value { get; set; }
	}
}
