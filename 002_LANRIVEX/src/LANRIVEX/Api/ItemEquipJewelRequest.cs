/*
 * Carries the item id, jewel id and socket number for equipping a jewel; ids left unset read as 0.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class ItemEquipJewelRequest
	{
		public ItemEquipJewelRequest()
		{
		}

		[SerializeInfo("item_id", false)]
		public ulong ItemId{ get; set; }

		[SerializeInfo("jewel_id", false)]
		public ulong JewelId{ get; set; }

		[SerializeInfo("socket", false)]
		public int Socket{ get; set; }
	}
}
