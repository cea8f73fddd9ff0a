/*
 * Shows a selection list of non-material inventory items as jewel-enhancement base candidates and
 * forwards a tapped item to OnSelectBaseItem. Initialize builds the panel and must run before
 * Open, Close or Cleanup. Open rebuilds the displayed list each time, so inventory changes between
 * openings are picked up.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.ItemUI;
using UnityEngine;

public class JewelBaseItemSelectController {
	UIManager uiManager;
	EquipItemSelectListComponent mixBaseItemSelectPanel;

	public Action<ItemInfo> OnSelectBaseItem;

	public void Initialize (Action onComplete) {
		
		uiManager = new UIManager();
		var panelPrefab = uiManager.addPanel (EquipItemSelectListComponent.GetPrefabPath);
		var gameObj = uiManager.getTransform(panelPrefab).gameObject;
		mixBaseItemSelectPanel = gameObj.AddComponent<EquipItemSelectListComponent>();
		mixBaseItemSelectPanel.OnTapItemIconForJewelEnhanceBase = PushItemIcon;
		mixBaseItemSelectPanel.Setup(EquipItemSelectListComponent.eUIMODE.JEWEL_BASESELECT, LANRIVEX.Tables.eCLASS.ALL, LANRIVEX.Tables.String.ConvertString(394327), onComplete);
	}

	List<ItemInfo> GetDisplayItemInfo () {
		// Capacity is the full inventory size because at most every item is kept; material items
		// are skipped.
		List<ItemInfo> list = new List<ItemInfo>(G.ItemInventory.Inventory.Count);
		foreach (var info in G.ItemInventory.Inventory) {
			if(!info.Master.IsMaterial)
			{
				list.Add(info);
			}
		}
		return list;
	}

	public void Open () {
		this.mixBaseItemSelectPanel.gameObject.SetActive(true);
		this.mixBaseItemSelectPanel.UpdateItemList(GetDisplayItemInfo ());
		this.mixBaseItemSelectPanel.Open(null);
	}

	public void Close () {
		// The object is deactivated only in the close callback, and Open reactivates it before
		// refilling.
		this.mixBaseItemSelectPanel.Close( () => {
			this.mixBaseItemSelectPanel.gameObject.SetActive(false);
		});
	}

	public void Cleanup () {
		this.mixBaseItemSelectPanel.OnRelease();
		this.uiManager.cleanUp();
	}

	void PushItemIcon (ItemInfo info) {
		this.OnSelectBaseItem(info);
	}
}
