/*
 * Returns an item's sell price, taken directly from its master cost.
 */
using UnityEngine;

public class ItemUtil 
{
	public ItemUtil()
	{

	}


	public int GetItemSellPrice(ItemInfo info)
	{
		return info.Master.cost;
	}
}
