/*
 * Decodes the equip jewel reply. The response entry becomes ItemEquipJewelResponseData, which
 * holds the returned Item under item.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class ItemEquipJewelResponseData
	{
		public ItemEquipJewelResponseData()
		{
		}

		[SerializeInfo("item", false)]
		public Item Item { get; set; }
	}
}

namespace LANRIVEX.Api
{
	[Serializable()]
	public class ItemEquipJewelResponse : ApiResponseBase
	{
		public ItemEquipJewelResponse()
		{
		}
		
		[SerializeInfo("response", true)]
		public ItemEquipJewelResponseData Value { get; set; }
	}
}
