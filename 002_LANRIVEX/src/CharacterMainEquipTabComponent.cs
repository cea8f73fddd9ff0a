/*
 * Builds the equipment tab of a character screen from named child objects, then shows each
 * equipment slot either as an item icon or as a lock overlay. SetupByGameObjectData fills three
 * dictionaries keyed by equipment slot as each named object is handed over, and SetIcons later
 * reads them, checking each slot's region and slot number against the count from
 * G.RestrictionFeature. Clicks on item icons and on the edit button are forwarded to
 * CharacterEquipTask. currentEquipment is shared state: SetIcons stores it and OnCharacterEdit
 * reads its class code, so SetIcons must have run with non-null data before the edit button is
 * used.
 */
using LANRIVEX.Utils;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using System.Collections.Generic;
using UnityEngine;


public class CharacterMainEquipTabComponent : GameObjectListComponentBase
{
	/// <summary>
	/// The object's name picks the dictionary and the slot. Weapon icons use WEAPON slots 1 to 3
	/// for Main_0 to Main_2, while armor0 and armor1 go to different regions (BODY and HEAD), each
	/// as slot 1. Names not listed here are ignored.
	/// </summary>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		var name = obj.name;
		switch (name)
		{
			case "weapon0": equipIcons[CharacterInfoForEquipment.eEQUIPMENT.Main_0] = InstantiateItemIcon(Equipment.eEQUIPMENT_REGION.WEAPON, 1, obj.obj); break;
			case "weapon1": equipIcons[CharacterInfoForEquipment.eEQUIPMENT.Main_1] = InstantiateItemIcon(Equipment.eEQUIPMENT_REGION.WEAPON, 2, obj.obj); break;
			case "weapon2": equipIcons[CharacterInfoForEquipment.eEQUIPMENT.Main_2] = InstantiateItemIcon(Equipment.eEQUIPMENT_REGION.WEAPON, 3, obj.obj); break;
			case "armor0": equipIcons[CharacterInfoForEquipment.eEQUIPMENT.Armor1]  = InstantiateItemIcon(Equipment.eEQUIPMENT_REGION.BODY,   1, obj.obj); break;
			case "armor1": equipIcons[CharacterInfoForEquipment.eEQUIPMENT.Helmet]  = InstantiateItemIcon(Equipment.eEQUIPMENT_REGION.HEAD,   1, obj.obj); break;
			case "accessory0": equipIcons[CharacterInfoForEquipment.eEQUIPMENT.Accessory] = InstantiateItemIcon(Equipment.eEQUIPMENT_REGION.ACCESSORY, 1, obj.obj); break;

			case "lock_we0": lockIcons[CharacterInfoForEquipment.eEQUIPMENT.Main_0] = obj.obj.GetComponent<UISprite>(); break;
			case "lock_we1": lockIcons[CharacterInfoForEquipment.eEQUIPMENT.Main_1] = obj.obj.GetComponent<UISprite>(); break;
			case "lock_we2": lockIcons[CharacterInfoForEquipment.eEQUIPMENT.Main_2] = obj.obj.GetComponent<UISprite>(); break;
			case "lock_ar0": lockIcons[CharacterInfoForEquipment.eEQUIPMENT.Armor1] = obj.obj.GetComponent<UISprite>(); break;
			case "lock_ar1": lockIcons[CharacterInfoForEquipment.eEQUIPMENT.Helmet] = obj.obj.GetComponent<UISprite>(); break;
			case "lock_ac0": lockIcons[CharacterInfoForEquipment.eEQUIPMENT.Accessory] = obj.obj.GetComponent<UISprite>(); break;

			case "button0":
				SoundTriggerComponent.AddSoundComponent(obj.obj, SoundTriggerComponent.eSoundType.SE_OK);
				EventDelegate.Add(obj.obj.GetComponent<UIButton>().onClick, OnCharacterEdit);
				break;

			// Only four slots get a lock label. Main_0 and Armor1 have lock sprites but no label,
			// so SetIcons sets no text for them.
			case "list0": lockLabels[CharacterInfoForEquipment.eEQUIPMENT.Main_1] = obj.obj.GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>(); break;
			case "list1": lockLabels[CharacterInfoForEquipment.eEQUIPMENT.Main_2] = obj.obj.GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>(); break;
			case "list2": lockLabels[CharacterInfoForEquipment.eEQUIPMENT.Helmet] = obj.obj.GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>(); break;
			case "list3": lockLabels[CharacterInfoForEquipment.eEQUIPMENT.Accessory] = obj.obj.GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>(); break;
		}
	}

	/// <summary>
	/// SetIcons returns early while currentEquipment is null or no icons have been registered, so
	/// this call changes nothing in that case.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		SetIcons(currentEquipment);
	}

	private EquipItemIconComponent InstantiateItemIcon(Equipment.eEQUIPMENT_REGION region, byte slot, GameObject parent)
	{
		return EquipItemIconComponent.InstantiateItemIcon(
			parent,
			region,
			slot,
			OnEquipIcon,
			true
		);
	}

	/// <summary>
	/// Returns without storing anything when no icons exist or equipment is null. Otherwise it
	/// works in two passes: every icon is cleared first, then each slot is shown as locked or
	/// filled with its item.
	/// </summary>
	public void SetIcons(CharacterInfoForEquipment equipment)
	{
		if (equipIcons.Count == 0 || equipment == null)
		{
			return;
		}

		currentEquipment = equipment;

		//deactivate
		foreach (var kv in equipIcons )
		{
			kv.Value.Initialize( null );
		}

		//refresh
		foreach (var kv in equipIcons)
		{
			var slot = kv.Value;
			// A slot counts as locked only when its slot number exceeds the available count and a
			// lock sprite was registered for it. For example, with 2 WEAPON slots available,
			// Main_2 (slot 3) is locked while Main_1 (slot 2) is not.
			var isLocked = IsLocked(slot.RegionSlot) && lockIcons.ContainsKey( kv.Key );
			slot.gameObject.SetActive( !isLocked );

			lockIcons[kv.Key].gameObject.SetActive(isLocked);
			if (isLocked && lockLabels.ContainsKey(kv.Key))
			{
				// The text comes from the string ID stored for the same slot in lockLabelIDs.
				lockLabels[kv.Key].text = String.ConvertString( lockLabelIDs[kv.Key] );
			}

			if (!isLocked)
			{
				var iteminfo = equipment.Equipment.GetItemInfo(kv.Key);
				slot.Initialize(iteminfo);

				// The background sprite is shown only for a real item; null info or an Id of 0
				// counts as empty.
				slot.SetEnableBGSprite(iteminfo != null && iteminfo.Id != 0);
			}
			else
			{
				slot.Initialize(null, isLocked);
			}
		}
	}

	/// <summary>
	/// Slot numbers start at 1 (see SetupByGameObjectData), so slot 1 is locked only when the
	/// available count for its region is 0.
	/// </summary>
	private bool IsLocked(Equipment.RegionSlot regionSlot)
	{
		var acquiredSlot = G.RestrictionFeature.GetAvailableEquipmentSlotCont(regionSlot.Region);
		return regionSlot.Slot > acquiredSlot;
	}

	private void OnEquipIcon(EquipItemIconComponent icon)
	{
		// Sends the clicked icon's region and slot together with the item it currently shows.
		CharacterEquipTask.SelectEquipChangeItemMessage(icon.RegionSlot, icon.currentItemInfo);
	}

	private void OnCharacterEdit()
	{
		CharacterEquipTask.OpenCharacterEdit((eCLASS)currentEquipment.ClassCode);
	}

	CharacterInfoForEquipment currentEquipment;

	private Dictionary<CharacterInfoForEquipment.eEQUIPMENT, EquipItemIconComponent> equipIcons = new Dictionary<CharacterInfoForEquipment.eEQUIPMENT, EquipItemIconComponent>();
	private Dictionary<CharacterInfoForEquipment.eEQUIPMENT, UISprite> lockIcons = new Dictionary<CharacterInfoForEquipment.eEQUIPMENT, UISprite>();
	private Dictionary<CharacterInfoForEquipment.eEQUIPMENT, UILabel> lockLabels = new Dictionary<CharacterInfoForEquipment.eEQUIPMENT, UILabel>();
	/// <summary>
	/// String IDs resolved through String.ConvertString for the lock label text. The keys match the
	/// four slots that have labels.
	/// </summary>
	private Dictionary<CharacterInfoForEquipment.eEQUIPMENT, uint> lockLabelIDs = new Dictionary<CharacterInfoForEquipment.eEQUIPMENT, uint>() {
		{CharacterInfoForEquipment.eEQUIPMENT.Main_1 , 3276855 },
		{CharacterInfoForEquipment.eEQUIPMENT.Main_2 , 3276857 },
		{CharacterInfoForEquipment.eEQUIPMENT.Helmet , 3276856 },
		{CharacterInfoForEquipment.eEQUIPMENT.Accessory , 3276858 },
	};
}
