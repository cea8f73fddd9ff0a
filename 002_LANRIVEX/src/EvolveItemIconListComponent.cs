/*
 * Fills one titled row of up to three item icons, each showing a master item and how many of it
 * the player holds. InitializeAfterSetupGameObjectList creates the icons under node0 to node2 and
 * finds the title label, so SetTitle and SetData only work after that step.
 */
using UnityEngine;
using System.Collections.Generic;

public class EvolveItemIconListComponent : GameObjectListComponentBase
{
	private UILabel titleLabel;

	private List<EtcItemIconComponent> itemIcons = new List<EtcItemIconComponent>();

	private static int NodeCount = 3;

	protected override void InitializeAfterSetupGameObjectList()
	{
		GameObject prefab = EtcItemIconComponent.ItemIconPrefab;

		for (int i = 0; i < NodeCount; i++)
		{
			GameObject icon = NGUITools.AddChild(this.CurrentGameObjectList.FindByName("node" + i), EtcItemIconComponent.ItemIconPrefab);
			itemIcons.Add(icon.AddComponent<EtcItemIconComponent>());
		}

		titleLabel = this.CurrentGameObjectList.FindByName("text0").GetComponent<UILabel>();

	}

	public void SetTitle(uint stringId)
	{
		titleLabel.text = LANRIVEX.Tables.String.ConvertString(stringId);
	}

	public void SetData(uint[] ids)
	{
		// Ids beyond NodeCount are ignored, and slots with no id are left unchanged. An id of 0
		// hides its slot, e.g. {0, x, 0} shows only the middle icon.
		for (int i = 0; i < ids.Length && i < NodeCount; ++i)
		{
			if (ids[i] == 0)
			{
				itemIcons[i].gameObject.SetActive(false);
			}
			else
			{
				StackedItemInfo stackedItem = G.StackedItemInventory.Inventory.Find((stackItem) =>
				{
					return stackItem.MasterStackedItemId == ids[i];
				});
				// An item missing from the inventory is still shown, with a count of 0.
				if (stackedItem != null)
				{
					itemIcons[i].Setup(EtcItemData.Get(ids[i]), stackedItem.Count);
				}
				else
				{
					itemIcons[i].Setup(EtcItemData.Get(ids[i]), 0);
				}
			}
		}
	}
}
