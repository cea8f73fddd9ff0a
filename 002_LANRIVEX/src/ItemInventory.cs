/*
 * Keeps the player's item inventory in memory along with state derived from it. ItemApi sends a
 * guard change for one item and, on success, writes the flag into the global item inventory and
 * reports the updated item. ItemInventory adds, removes and refreshes items, and rebuilds the flat
 * list of equipped jewel ids from every item's jewel slots. It keeps the battle status map in step
 * and holds one icon texture per master item id, counting the owned items that use it.
 */
using System;
using System.Collections.Generic;
using UniLinq;

public class ItemApi
{
	private bool isReqestedApi;

	public void ApiItemGuard(ulong itemId, bool isGuard, Action<ItemInfo> onComplete)
	{
		// Only one guard request runs at a time. Calls made while one is pending are dropped
		// without invoking onComplete, and the flag is cleared on both response and error.
		if(isReqestedApi)
		{
			return;
		}

		isReqestedApi = true;

		LANRIVEX.Api.ItemGuardRequest req = new LANRIVEX.Api.ItemGuardRequest();
		req.ItemId = itemId;
		req.Guarded = isGuard;

		LANRIVEX.Api.ApiItemGuard api = new LANRIVEX.Api.ApiItemGuard(req);
		api.Initialize(
			LANRIVEX.Tables.ApiErrorConfig.eSCREENID.COMMON,
			apiBase => { ResponseItemGuard((LANRIVEX.Api.ApiItemGuard)apiBase, onComplete); },
			ErrorItemGuard
		);
		WebRequestManager.WebRequest(api);
	}

	private void ResponseItemGuard(LANRIVEX.Api.ApiItemGuard api, Action<ItemInfo> onComplete)
	{
		isReqestedApi = false;

		// The guard value comes from the sent request, not the response, and is applied to the
		// item already held in the global inventory.
		ItemInfo info = G.ItemInventory.Inventory.GetItemInfoById(api.Request.ItemId);
		info.IsItemGuarded = api.Request.Guarded;
		G.ItemInventory.Replace(info);

		if(onComplete != null)
		{
			onComplete(info);
		}
	}

	private void ErrorItemGuard(LANRIVEX.Api.ApiBase api, LANRIVEX.Tables.ApiErrorConfig.eACTION selecedAction)
	{
		isReqestedApi = false;
	}
}

public class ItemInventory : InventoryBase<ItemInfo>
{
	/// <summary>
	/// 装備中の宝石IDリスト更新時の通知
	/// </summary>
	public event Action OnUpdateEquipedJewelIds;

	private List<ulong> equipedJewelIds = new List<ulong>();

	// アイテムアイコンの保存用辞書
	private Dictionary<uint, ItemIconInfo> itemIconHolder = new Dictionary<uint, ItemIconInfo>();

	public ItemBattleStatusMap BattleStatusMap = new ItemBattleStatusMap();

	public ItemApi ItemApi = new ItemApi();

	public ItemInventory()
	{
		Inventory = new List<ItemInfo>();
	}

	public override void AddInventory(List<ItemInfo> items)
	{
		foreach (var item in items)
		{
			// Ids that are already held are skipped, so each accepted item registers its icon
			// once.
			if (Inventory.Exists(tmp => tmp.Id == item.Id))
				continue;

			Inventory.Add(item);
			RegisterItemIcon(item.MasterItemId);
		}

		//全返してからイベントを送る
		base.AddInventory(items);
	}

	public void AddInventory(List<LANRIVEX.Api.Item> items)
	{
		var act = new List<ItemInfo>();
		foreach (var item in items)
		{
			if (Inventory.Exists(tmp => tmp.Id == (uint)item.Id))
				continue;

			act.Add(new ItemInfo(item));
		}

		AddInventory(act);
	}

	public void ConsumeInventory(List<LANRIVEX.Api.Item> items)
	{
		foreach (var item in items)
		{
			var actItem = Inventory.Find(tmp => tmp.Id == (uint)item.Id);
			if (actItem == null)
				continue;
			Inventory.Remove(actItem);
		}
	}

	public override void UpdateInventory(Action<List<ItemInfo>, eResponseType> OnComplete)
	{
		if(!IsUpdate)
		{
			// With cached data the battle status map is still rebuilt before the callback runs.
			BattleStatusMap.UpdateList(Inventory);

			if(OnComplete != null) 
			{
				OnComplete(Inventory, eResponseType.UseChached);
			}

		}
		else
		{
			ApiGetInventoryItems api = new ApiGetInventoryItems();	
			api.Request(items => 
				{
					// The fetched list replaces the inventory before jewel ids, icons and battle
					// statuses are recomputed, since each of those reads Inventory.
					Inventory = items;

					UpdateEquipedJewelIds();
					UpdateAllItemIcons();
					IsUpdate = false;

					BattleStatusMap.UpdateList(Inventory);

					if(OnComplete != null) 
					{
						OnComplete(Inventory, eResponseType.Complete);
					}				
				}, () =>
				{
					// On failure the current list is kept and reported as Error, and IsUpdate
					// stays true so the next call fetches again.
					BattleStatusMap.UpdateList(Inventory);

					if(OnComplete != null) 
					{
						OnComplete(Inventory, eResponseType.Error);
					}	
					IsUpdate = true;//エラー時はやっぱり更新が必要
				});
		}
	}

	/// <summary>
	/// 強化成功
	/// </summary>
	public void EnhanceComplete(ulong baseItemId, List<ulong> materialItemIds)
	{
		ItemInfo info = null;
		foreach(var id in materialItemIds)
		{
			// Each consumed material releases one reference to its master item's icon. RemoveAll
			// then drops every entry with that id.
			info = Inventory.Find(item => item.Id == id);
			if(info != null)
			{
				UnregisterItemIcon(info.MasterItemId);
			}
			Inventory.RemoveAll(item => item.Id == id);
		}

		// The surviving base item registers its icon again, adding one more reference for its
		// master id.
		info = Inventory.Find(item => item.Id == baseItemId);
		if(info != null)
		{
			RegisterItemIcon(info.MasterItemId);
		}
	}

	/// <summary>
	/// 宝石を装備
	/// </summary>
	/// <param name="equipJewelId">Equip jewel identifier.</param>
	public void AddEquipedJewelId(ulong equipJewelId)
	{
		equipedJewelIds.Add(equipJewelId);
	}

	/// <summary>
	/// 装備中の宝石Idsを更新する
	/// </summary>
	public void UpdateEquipedJewelIds()
	{
		// The list is rebuilt from scratch, and zero ids in an item's jewel list are skipped.
		// Listeners are notified after every rebuild.
		equipedJewelIds.Clear();
		var jewelIdsList = Inventory.Select(item => item.JewelIds);

		jewelIdsList.ToList().ForEach(ids =>
			{
				equipedJewelIds.AddRange(ids.Where(id => id != 0));
			});

		if(OnUpdateEquipedJewelIds != null)
			OnUpdateEquipedJewelIds();
	}

	/// <summary>
	/// 装備済みの宝石かを判定
	/// </summary>
	/// <returns><c>true</c>, if equip jewels was containsed, <c>false</c> otherwise.</returns>
	public bool ContainsEquipJewels(JewelInfo info)
	{
		return equipedJewelIds.Any(id => id == info.Id);
	}

	public override void Replace(ItemInfo item)
	{
		base.Replace(item);
		UpdateEquipedJewelIds();
	}

	/// <summary>
	/// アイコンの登録
	/// </summary>
	/// <param name="id">Master item id.</param>
	private void RegisterItemIcon(uint id)
	{

		// A new master id loads its texture and starts at one reference, which the ItemIconInfo
		// constructor sets. A known id just gains one reference.
		if(!itemIconHolder.TryGetValue(id, out var iconInfo))
		{
			var texPath = id.GetItemTexturePath();

			var texture = G.dataloadManager.LoadAsTexture(texPath);

			itemIconHolder.Add(id, new ItemIconInfo(texture));
		}
		else
		{
			iconInfo.ReferenceCount++;
		}
	}

	/// <summary>
	/// アイコンの登録解除
	/// </summary>
	/// <param name="id">Master item id.</param>
	private void UnregisterItemIcon(uint id)
	{
		if(!itemIconHolder.TryGetValue(id, out var iconInfo))
			return;

		iconInfo.ReferenceCount--;
		// The entry is dropped only when the count reaches exactly zero.
		if(iconInfo.ReferenceCount == 0)
		{
			itemIconHolder.Remove(id);
		}
	}

	/// <summary>
	/// 全てのアイテムアイコンを更新する
	/// </summary>
	private void UpdateAllItemIcons ()
	{
		// Works as a mark and sweep: every count is reset, then each held item re-registers, so
		// two items sharing a master id end at 2. Entries left at zero are removed after the scan,
		// because a Dictionary can't change while it is being enumerated.
		foreach(var kv in itemIconHolder)
		{
			kv.Value.ReferenceCount = 0;
		}

		foreach (var item in Inventory)
		{
			RegisterItemIcon(item.MasterItemId);
		}

		deleteIconKeys.Clear();
		foreach(var kv in itemIconHolder)
		{
			var info = kv.Value;
			if(info.ReferenceCount == 0)
			{
				deleteIconKeys.Add(kv.Key);
			}
		}

		foreach(var key in deleteIconKeys)
		{
			itemIconHolder.Remove(key);
		}
	}

	private List<uint> deleteIconKeys = new List<uint>();

	/// <summary>
	/// アイテムのアイコンを取得する
	/// 
	/// <note>アイテムが所持してないなら null</note>
	/// </summary>
	/// <returns>The hase item icon.</returns>
	/// <param name="masterITemId">Master item id.</param>
	public UnityEngine.Texture GetHasItemIcon(uint masterITemId)
	{
		if(itemIconHolder.TryGetValue(masterITemId, out var iconInfo))
		{
			return iconInfo.Icon;
		}

		return null;
	}

	/// <summary>
	/// 全てのアイコンを削除する
	///	
	///  シーン遷移毎に呼ぶ。
	/// </summary>
	public void ReleaseAllIcon()
	{
		itemIconHolder.Clear();
	}

	public override bool IsItemFull()
	{
		// The inventory is full once the count reaches the limit: with a limit of 100, holding 100
		// items is full.
		return G.UserInfo.ItemLimits.Item <= Inventory.Count;
	}

	public override bool IsItemOverflow(int addCount)
	{
		// Overflow means going past the limit. With a limit of 100 and 98 held, adding 2 gives 100
		// (false) and adding 3 gives 101 (true).
		return G.UserInfo.ItemLimits.Item < Inventory.Count + addCount;
	}

	private class ItemIconInfo
	{
		public ItemIconInfo(UnityEngine.Texture icon)
		{
			Icon = icon;
			ReferenceCount++;
		}

		public short ReferenceCount { get; set; }
		public UnityEngine.Texture Icon { get; set; }
	}
}
