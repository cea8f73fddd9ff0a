/*
 * Keeps two labels showing how many jewels are held and the inventory limit. Initialize fills both
 * and subscribes to inventory add, remove and replace events and to equipped-id updates. Each of
 * these triggers a recount. OnDestroy removes the same four handlers, so Initialize should run
 * once per component.
 */
using UnityEngine;
using System.Collections.Generic;
using UniLinq;

/// <summary>
/// ジェム所持数管理コンポーネント
/// </summary>
public class JewelInventoryCountComponent : MonoBehaviour
{
	static JewelInventory G_JewelInventory { get { return G.JewelInventory; } }
	UILabel currentJewelCount;
	UILabel jewelLimit;

	public void Initialize( UILabel currentCount, UILabel limit )
	{
		currentJewelCount = currentCount;
		jewelLimit = limit;
		// The first value comes from DisplayInventoryCount, but later updates count unequipped
		// jewels directly. The limit label is set only here.
		currentJewelCount.text = G_JewelInventory.DisplayInventoryCount().ToString();
		jewelLimit.text = G_JewelInventory.InventoryMaxCount().ToString();

		G_JewelInventory.OnAdd += AddJewels;
		G_JewelInventory.OnRemove += RemoveJewel;
		G_JewelInventory.OnReplace += ReplaceJewel;

		G.ItemInventory.OnUpdateEquipedJewelIds += UpdateEquipedJewelIds;
	}

	void AddJewels( List<JewelInfo> jewel )
	{
		UpdateCount();
	}
	
	void RemoveJewel( JewelInfo jewel )
	{
		UpdateCount();
	}

	void ReplaceJewel( JewelInfo jewel )
	{
		UpdateCount();
	}

	void UpdateEquipedJewelIds()
	{
		UpdateCount();
	}

	void UpdateCount()
	{
		// Equipped jewels are not counted. For example, 10 held with 3 equipped shows 7.
		currentJewelCount.text = G_JewelInventory.Inventory
			.Where( jewel => ! jewel.IsEquip ).Count().ToString();
	}

	void OnDestroy()
	{
		G_JewelInventory.OnAdd -= AddJewels;
		G_JewelInventory.OnRemove -= RemoveJewel;
		G_JewelInventory.OnReplace -= ReplaceJewel;

		G.ItemInventory.OnUpdateEquipedJewelIds -= UpdateEquipedJewelIds;
	}
}
