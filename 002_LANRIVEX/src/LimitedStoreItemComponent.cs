/*
 * Shows one entry of a store package: an icon plus a name-and-count label, picked by which of the
 * package item's Item, Stack or Jewel is set. SetupByGameObjectData first binds the icon holder
 * and the label from the prefab list. Setup then fills them and shows the object, and Clear hides
 * it again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Tables;
using LANRIVEX.Task;

public class LimitedStoreItemComponent : GameObjectListComponentBase
{
	MultipleItemIconComponent itemIcon;
	UILabel nameLabel;

	public static GameObject LoadPrefab()
	{
		return Resources.Load("UI/Common/Component/pre_Grp_item_list") as GameObject;
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name)
		{
			case "node0":
				{
					// The icon component is added at runtime, and any children already under the
					// node are destroyed, so only the icon it builds stays there.
					itemIcon = obj.obj.AddComponent<MultipleItemIconComponent>();
					itemIcon.gameObject.DestroyAllChildren();
					break;
				}
			case "text0":
				{
					nameLabel = obj.obj.GetComponent<UILabel>();
					break;
				}
		}
	}

	public void Setup(LANRIVEX.Task.StoreItemData.PackageItem item)
	{
		var color = G.ArtParams.FindOtherColorData("STORE_NUMBER").ToNGUILabelColorCode;

		base.gameObject.SetActive(true);

		// Item, Stack and Jewel are checked in that order, and only the first one that is set is
		// shown. If none is set, the object is still activated but keeps its old icon and text.
		if (item.Item != null)
		{
			itemIcon.Setup(item.Item);
			// Counts use the "#,0" format, so 1234 becomes "1,234" with the culture's group
			// separator.
			nameLabel.text = LANRIVEX.Tables.String.Format(393848, color, item.Item.Master.name_str_id, item.BasicCount.ToString("#,0"));
		}
		else if (item.Stack != null)
		{
			itemIcon.Setup(item.Stack);

			if (EtcItemData.IsStoneType(item.Stack.MasterStackedItemId) == true)
			{
				// For stone stacks the counts choose the text. Basic 100 with bonus 20 uses
				// 393847. Basic 0 with bonus 300 and DevideDays 30 uses 393851. Basic alone uses
				// 393852. If none of these match, the label keeps its old text.
				if (item.BasicCount != 0 && item.BonusCount != 0)
				{
					nameLabel.text = LANRIVEX.Tables.String.Format(393847, color, item.BasicCount.ToString("#,0"), item.BonusCount.ToString("#,0"));
				}
				else if (item.BonusCount != 0 && item.DevideDays > 1)
				{
					nameLabel.text = LANRIVEX.Tables.String.Format(393851, color, item.BonusCount.ToString("#,0"), item.DevideDays.ToString("#,0"));
				}
				else if (item.BasicCount != 0)
				{
					nameLabel.text = LANRIVEX.Tables.String.Format(393852, color, item.BasicCount.ToString("#,0"));
				}
			}
			else
			{
				EtcItemData StoneData = EtcItemData.Get(item.Stack.MasterStackedItemId);
				nameLabel.text = LANRIVEX.Tables.String.Format(393848, color, StoneData.name_str_id, item.BasicCount.ToString("#,0"));
			}
		}
		else if (item.Jewel != null)
		{
			itemIcon.Setup(item.Jewel);
			nameLabel.text = LANRIVEX.Tables.String.Format(393848, color, item.Jewel.Master.name, item.BasicCount.ToString("#,0"));
		}
	}

	public void Clear()
	{
		base.gameObject.SetActive(false);
	}
}
