/*
 * Carries the item to enhance and the material item ids, all 64-bit unsigned, sent as base_item_id
 * and material_item_ids.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class ItemEnhanceRequest
	{
		public ItemEnhanceRequest()
		{
		}

		[SerializeInfo("base_item_id", false)]
		public ulong BaseItemId{ get; set; }

		[SerializeInfo("material_item_ids", false)]
		public List<ulong> MaterialItemIds { get; set; }
	}
}
