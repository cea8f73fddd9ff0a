/*
 * Carries the master stacked item ids to fetch, under master_stacked_item_ids.
 * MasterStackedItemIds is a getter-only alias that returns the same list.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class InventoryStackedItemsRequest
	{
		public InventoryStackedItemsRequest()
		{
		}

		//　null (空) の場合は全アイテムが取得される
		[SerializeInfo("master_stacked_item_ids", false)]
		public List<int> MasterStackedItemIdsNullable {get; set; }

		//　null (空) の場合は全アイテムが取得される
		public List<int> MasterStackedItemIds { get{return this.MasterStackedItemIdsNullable;} }
	}
}
