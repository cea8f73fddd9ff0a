/*
 * Holds the player's jewels in memory. Capacity checks count only jewels not marked as equipped,
 * so equipped jewels take up no space. UpdateInventory serves the cached list or fetches a fresh
 * one through ApiGetInventoryJewels. On error it keeps the list and leaves IsUpdate set so the
 * next call retries.
 */
using System;
using System.Collections.Generic;
using UniLinq;

public class JewelInventory : InventoryBase<JewelInfo>
{
    public JewelInventory()
    {
        Inventory = new List<JewelInfo>();
        Util = new JewelUtil();
    }

    public JewelUtil Util { get; private set; }

    public int DisplayInventoryCount()
    {
        // Counts through the global G.JewelInventory rather than this instance.
        return G.JewelInventory.Inventory.Where(item => item.IsEquip == false).Count();
    }

    public bool IsEnoughFreeSpace(int addCount = 1)
    {
        // Example: with 3 unequipped jewels, addCount 2 and a maximum of 5, the check is 5 <= 5,
        // which is true.
        return DisplayInventoryCount() + addCount <= InventoryMaxCount();
    }

	public override void AddInventory(List<JewelInfo> items)
	{
		// Here the base call runs before the list is updated, whereas ItemInventory calls it
		// afterwards.
		base.AddInventory(items);

		foreach(var item in items)
		{
			if(Inventory.Exists(tmp => tmp.Id == item.Id))
				continue;

			Inventory.Add(item);
		}
	}

	public void AddInventory(List<LANRIVEX.Api.Jewel> items)
	{			
		var act = new List<JewelInfo>();
		foreach(var item in items)
		{
			// Jewels already held are filtered out here and again in the overload above.
			if(Inventory.Exists(tmp => tmp.Id == item.Id))
				continue;

			act.Add(new JewelInfo(item));

		}

		AddInventory(act);
	}

	public void ConsumeInventory(List<LANRIVEX.Api.Jewel> items)
	{
		foreach(var item in items)
		{
			var actItem = Inventory.Find(tmp => tmp.Id == item.Id);
			if(actItem == null)
				continue;
			Inventory.Remove(actItem);
		}
	}

	public override void UpdateInventory(Action<List<JewelInfo>, eResponseType> OnComplete, Action<LANRIVEX.Api.ApiBase, LANRIVEX.Tables.ApiErrorConfig.eACTION> onError = null)
	{
		if(!IsUpdate)
		{
			if(OnComplete != null) 
			{
				OnComplete(Inventory, eResponseType.UseChached);
			}
		}
		else
		{
			ApiGetInventoryJewels api = new ApiGetInventoryJewels();	
			api.Request(
				jewels => 
				{
					Inventory = jewels;

					IsUpdate = false;

					if(OnComplete != null) 
					{
						OnComplete(Inventory, eResponseType.Complete);
					}				
				}, () =>
				{
					
					if(OnComplete != null) 
					{
						OnComplete(Inventory, eResponseType.Error);
					}	
					IsUpdate = true;//エラー時はやっぱり更新が必要
				});
		}
	}

	public override void Remove(JewelInfo jewel)
	{
		var removeJewel = Inventory.FirstOrDefault(item => item.Id == jewel.Id);

		// RemoveAll removes every entry with the matched id before the base Remove is notified
		// with that instance.
		Inventory.RemoveAll(item => item.Id == removeJewel.Id);
		base.Remove(removeJewel);
	}

	public void Remove(UInt64 id)
	{
		var removeJewel = Inventory.FirstOrDefault(item => item.Id == id);

		Inventory.RemoveAll(item => item.Id == removeJewel.Id);
		base.Remove(removeJewel);
	}

	public override bool IsItemFull()
	{
		// IsItemFull and IsItemOverflow use the user's jewel limit, while IsEnoughFreeSpace uses
		// the fixed JEWEL_MAXIMUM constant.
		var count = Inventory.Count(info => info.IsEquip == false);

		return G.UserInfo.ItemLimits.Jewel <= count;
	}

	public override bool IsItemOverflow(int addCount)
	{
		var count = Inventory.Count(info => info.IsEquip == false);

		return G.UserInfo.ItemLimits.Jewel < count + addCount;
	}

	/// <summary>
	/// インベントリの上限数
	/// </summary>
	public int InventoryMaxCount()
	{
		return Constants.JEWEL_MAXIMUM;
	}
}
