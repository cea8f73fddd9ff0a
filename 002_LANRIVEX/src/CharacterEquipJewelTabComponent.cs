/*
 * Builds the jewel tab of the equipment screen from six icon sets: three weapon slots and one each
 * for body, head and accessory. During setup, each set pairs an item icon with a small
 * jewel-socket view, both under named nodes, and wraps them in a JewelTabItemInfoComponent kept in
 * ItemIcons. SetIcons later walks the slot limits in RestrictionFeature and gives each slot up to
 * its limit the equipped item from the inventory plus a lock flag. Tapping an icon that holds an
 * item opens the socket detail.
 */
using System.Collections.Generic;
using UniLinq;
using UnityEngine;


public class CharacterEquipJewelTabComponent : GameObjectListComponentBase
{
	private List<JewelTabItemInfoComponent> ItemIcons = new List<JewelTabItemInfoComponent>();

	public override void SetupByGameObjectList(Art_GameObjectList objList) // 子供のオブジェクトリストが設定されたある
	{
		base.SetupByGameObjectList(objList);

		// Slot numbers start at 1 to match the 1-based loop in SetIcons.
		InstantiateIconSet(LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION.WEAPON, 1, "weapon0", "gem we0");
		InstantiateIconSet(LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION.WEAPON, 2, "weapon1", "gem we1");
		InstantiateIconSet(LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION.WEAPON, 3, "weapon2", "gem we2");

		InstantiateIconSet(LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION.BODY, 1, "armor0", "gem ar0");

		InstantiateIconSet(LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION.HEAD, 1, "armor1", "gem ar1");

		InstantiateIconSet(LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION.ACCESSORY, 1, "accessory0", "gem ac0");
	}

	protected override void SetupByGameObjectData(GameObjectData obj) // 子供のオブジェクトリストが設定されたある
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
		case "button0":
			{
				UIButton equipButton = obj.obj.GetComponent<UIButton>();
				SoundTriggerComponent.AddSoundComponent(equipButton, SoundTriggerComponent.eSoundType.SE_OK);
				// The sound is attached, but the button itself stays hidden on this tab.
				equipButton.gameObject.SetActive(false);
			}
			break;

		default:
			break;
		}
	}


	private void InstantiateIconSet(LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION region, byte slot, string itemIconNodeName, string jewelSocketNodeName)
	{
		var itemIconNode = CurrentGameObjectList.FindByName(itemIconNodeName);
		var jewelSocketNode = CurrentGameObjectList.FindByName(jewelSocketNodeName);

		var itemIcon = EquipItemIconComponent.InstantiateItemIcon(itemIconNode, region, slot, OnEquipIcon, false);
		var jewelSocketView = SmallJewelSocketViewComponent.InstantiateComponent(jewelSocketNode);

		var iconSet = itemIconNode.AddComponent<JewelTabItemInfoComponent>();
		ItemIcons.Add(iconSet);

		// Every set starts unlocked; the real lock state arrives later through SetItemInfo.
		var isLock = false;
		iconSet.Initialize(itemIcon, jewelSocketView, isLock);
	}

	/// <summary>
	/// このタブ用のIconData設定をする
	/// </summary>
	public void SetIcons(CharacterInfoForEquipment equipment)
	{
		// 現在のレストリクションのゲームパラメータから、解放スロットを抽出し、アイコンをセットさせます。
		foreach (var region in G.RestrictionFeature.EquipmentSlotAvailableLimit)
		{
			// Deferred query: both Count and each FirstOrDefault below run it again over
			// ItemIcons.
			var icons = ItemIcons.Where(icon => icon.ItemIcon.RegionSlot.Region == region.Key);
			var slotMax = icons.Count();
			// A region that appears in the limits but has no icon set here is skipped with a
			// warning.
			if (slotMax == 0)
			{
				Debug.LogWarning("EquipIcon is null!");
				continue;
			}

			// With no equipment in the region, items is null and every slot up to the limit is
			// given a null item, which shows as empty.
			var items = equipment.Equipment.Items.ContainsKey(region.Key) ? equipment.Equipment.Items[region.Key] : null;
			// Slots run from 1 to the limit; e.g. a WEAPON limit of 2 updates slots 1 and 2 and
			// leaves slot 3 as it was.
			for (byte i = 1; i <= (byte)region.Value; i++)
			{
				var icon = icons.FirstOrDefault(c => c.ItemIcon.RegionSlot.Slot == i);
				var lockflag = icon != null && IsLocked(icon.RegionSlot);
				var item = (items != null && items.ContainsKey(i)) ? ItemInfoExtentions.GetItemInfoById(G.ItemInventory.Inventory, items[i]) : null;

				if (icon != null)
				{
					icon.SetItemInfo(item, lockflag);
				}
				else
				{
					Debug.LogWarning("EquipIcon is null! flag = " + lockflag);
				}

			}
		}

	}

	/// <summary>
	/// スロットがロックされているかを返す。
	/// </summary>
	private bool IsLocked(LANRIVEX.Utils.Equipment.RegionSlot regionSlot)
	{
		var slot = G.RestrictionFeature.GetAvailableEquipmentSlotCont(regionSlot.Region);
		// A slot is locked when its number exceeds the available count; e.g. with 2 available,
		// slot 3 is locked and slots 1 and 2 are not.
		return regionSlot.Slot > slot;
	}

	/// <summary>
	/// 装備アイコンタップ時のイベント
	/// </summary>
	public void OnEquipIcon(EquipItemIconComponent icon)
	{
		// Empty slots, with no item or Id 0, do not open a detail view.
		if (icon.currentItemInfo == null || icon.currentItemInfo.Id == 0) return;   // 都合の良い判定が出来なかったので
		LANRIVEX.Task.CommonUITask.OpenItemSocketDetail(icon.currentItemInfo);
	}
}
