/*
 * Items follow the same request flow: ApiGetInventoryItems stores the callbacks, sends the request
 * and turns each returned item into an ItemInfo. ItemBattleStatusMap caches each item's
 * current-level battle status, with jewel effects included, keyed by item id. Lookups then need no
 * recomputation until the list is rebuilt.
 */
using System;
using System.Collections.Generic;
using UniLinq;

public class ApiGetInventoryItems
{
	private Action<List<ItemInfo>> OnComplete;
	private Action OnError;

	public void Request(Action<List<ItemInfo>> onComplete)
	{
		Request(onComplete, null);
	}

	public void Request(Action<List<ItemInfo>> onComplete, Action onError)
	{
		OnComplete = onComplete;
		OnError = onError;

		var api = new LANRIVEX.Api.ApiInventoryItems();
		api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED,
					   ApiInventoryItemsComplete,
					   ApiInventoryItemsError);
		WebRequestManager.WebRequest(api);
	}

	private void ApiInventoryItemsComplete(LANRIVEX.Api.ApiBase data)
	{
		var act = (LANRIVEX.Api.ApiInventoryItems)data;
		if(OnComplete != null)
		{
			OnComplete(act.ApiResponse.Value.Items.Select(item => new ItemInfo(item)).ToList());
		}
	}

	private void ApiInventoryItemsError(LANRIVEX.Api.ApiBase data, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
	{
		if(OnError != null)
		{
			OnError();
		}
	}
}

public class ItemBattleStatusMap
{
	private Dictionary<ulong, LANRIVEX.Tables.ItemBattleStatus> itemBattleStatusMap = new Dictionary<ulong, LANRIVEX.Tables.ItemBattleStatus>();
	public void UpdateList(List<ItemInfo> itemList)
	{
		// Clearing first drops entries for items that are no longer in the list. Set then
		// overwrites any duplicate id with the later item.
		itemBattleStatusMap.Clear();
		foreach(ItemInfo item in itemList)
		{
			Set(item);
		}
	}

	public void Set(ItemInfo item)
	{
		if(item == null)
		{
			return;
		}

		if(itemBattleStatusMap.ContainsKey(item.Id))
		{
			itemBattleStatusMap[item.Id] = item.CurrentLevelStatusWithJewelEffect();
		}
		else
		{
			itemBattleStatusMap.Add(item.Id, item.CurrentLevelStatusWithJewelEffect());
		}
	}

	public LANRIVEX.Tables.ItemBattleStatus Find(ulong id)
	{
		if(itemBattleStatusMap.ContainsKey(id))
		{
			return itemBattleStatusMap[id];
		}
		// An unknown id yields a fresh default status rather than null, so callers need no null
		// check.
		return new LANRIVEX.Tables.ItemBattleStatus();
	}
}
