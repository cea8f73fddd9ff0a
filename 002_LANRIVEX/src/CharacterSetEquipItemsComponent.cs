/*
 * Builds a preview of one equipment set with six main slots (three weapons, body, head and
 * accessory) and twenty support slots. Each slot shows either the item's icon or a lock icon.
 * InitializeAfterSetupGameObjectList builds one icon per main slot from named children and, when a
 * 'grid0' child exists, twenty support frames from a prefab. Setup then reads the unlocked slot
 * counts from G.RestrictionFeature and the set's items to fill every slot. Long-pressing an icon
 * that holds an item opens the shared item detail view. Grid layout is deferred to the next
 * Update, so the batch of new frames is positioned once.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Tables;
using UnityEngine;

/// <summary>
/// 装備一式による強さ表示コンポーネント
/// </summary>
public class CharacterSetEquipItemsComponent : GameObjectListComponentBase
{
	/// <summary>
	/// 装備武器のスロット順ソートー用
	/// </summary>
	private static CharacterInfoForEquipment.eEQUIPMENT[] weaponSlot = new[] { CharacterInfoForEquipment.eEQUIPMENT.WEAPON1, CharacterInfoForEquipment.eEQUIPMENT.WEAPON2, CharacterInfoForEquipment.eEQUIPMENT.WEAPON3 };

	/// <summary>
	/// Holds one PreviewItem per main slot, keyed by slot. SetMainItem indexes it directly, so
	/// every slot Setup touches must have been attached.
	/// </summary>
	private Dictionary<CharacterInfoForEquipment.eEQUIPMENT, PreviewItem> mainItems = new Dictionary<CharacterInfoForEquipment.eEQUIPMENT, PreviewItem>();

	private List<PreviewItem> supportItems = new List<PreviewItem>();

	private UIGrid supportGrid;

	/// <summary>
	/// Gridのrepositionをまとめて行うためのフラグ
	/// </summary>
	private bool requestReposition;

	/// <summary>
	/// 装備スロットのLockラベルのラベルploID
	/// </summary>
	private Dictionary<CharacterInfoForEquipment.eEQUIPMENT, uint> lockLabelIDs = new Dictionary<CharacterInfoForEquipment.eEQUIPMENT, uint>() {
		{ CharacterInfoForEquipment.eEQUIPMENT.WEAPON3, 3276855},	// 装備品
		{ CharacterInfoForEquipment.eEQUIPMENT.WEAPON2, 3276857},	// 装備品
		{ CharacterInfoForEquipment.eEQUIPMENT.WEAPON1, 3276856},	// 装備品
		{ CharacterInfoForEquipment.eEQUIPMENT.ACCESSORY, 3276858},		// 装備品
	};


	/// <summary>
	/// 表示
	/// </summary>
	private class PreviewItem
	{
		public ItemIconComponent ItemIcon;

		public GameObject LockIcon;

		public UILabel LockLabel;

		/// <summary>
		/// LockLabel may be null, because support items and some main slots pass none.
		/// </summary>
		public PreviewItem(ItemIconComponent itemIcon, GameObject lockIcon, UILabel label)
		{
			ItemIcon = itemIcon;
			LockIcon = lockIcon;
			LockLabel = label;
		}

		/// <summary>
		/// 中身をセットする
		/// </summary>
		/// <param name="item">アイテム</param>
		/// <param name="isSlotLock">スロットがロックされているか</param>
		public void SetItemInfo(ItemInfo item, bool isSlotLock)
		{
			// An item always wins over a lock, so the lock icon is hidden whenever an item is
			// present. With no item, the lock icon shows only for a locked slot, and an open empty
			// slot shows nothing.
			if (item != null)
			{
				ItemIcon.gameObject.SetActive(true);
				ItemIcon.Initialize(item);
				LockIcon.SetActive(false);
			}
			else
			{
				ItemIcon.gameObject.SetActive(false);
				LockIcon.SetActive(isSlotLock);
			}
		}
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		// The base handling runs first, then two header labels receive fixed table strings.
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
			case "text0": // 装備スロットのテキスト
				obj.GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(105556, 1);
				break;
			case "text1": // サポートスロットのテキスト
				obj.GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(105558, 1);
				break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		var art_gol = CurrentGameObjectList;

		// 装備スロット
		AttachMainItem(CharacterInfoForEquipment.eEQUIPMENT.WEAPON1, art_gol.FindByName("weapon0"), art_gol.FindByName("lock_we0"));
		// Only WEAPON2, WEAPON3, HEAD and ACCESSORY get a label, each taken from 'text0' of its
		// own nested list.
		AttachMainItem(CharacterInfoForEquipment.eEQUIPMENT.WEAPON2, art_gol.FindByName("weapon1"), art_gol.FindByName("lock_we1"), art_gol.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>());
		AttachMainItem(CharacterInfoForEquipment.eEQUIPMENT.WEAPON3, art_gol.FindByName("weapon2"), art_gol.FindByName("lock_we2"), art_gol.FindByName("list1").GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>());
		AttachMainItem(CharacterInfoForEquipment.eEQUIPMENT.BODY, art_gol.FindByName("armor0"), art_gol.FindByName("lock_ar0"));
		AttachMainItem(CharacterInfoForEquipment.eEQUIPMENT.HEAD, art_gol.FindByName("armor1"), art_gol.FindByName("lock_ar1"), art_gol.FindByName("list2").GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>());
		AttachMainItem(CharacterInfoForEquipment.eEQUIPMENT.ACCESSORY, art_gol.FindByName("accessory0"), art_gol.FindByName("lock_ac0"), art_gol.FindByName("list3").GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>());

		// サポートスロット
		GameObject gridObj = art_gol.FindByName("grid0");
		if (gridObj != null)
		{
			supportGrid = art_gol.FindByName("grid0").GetComponent<UIGrid>();
			// Any children already under the grid are destroyed before the twenty frames are
			// added.
			supportGrid.gameObject.DestroyAllChildren();

			MakeSupportItems();
		}
	}

	/// <param name="type">装備スロットの種類</param>
	/// <param name="itemRoot">装備アイテムを作るルート</param>
	/// <param name="lockIcon">ロックアイコンのルート</param>
	/// <param name="label">扉のクリア条件のラベル</param>
	private void AttachMainItem(CharacterInfoForEquipment.eEQUIPMENT type, GameObject itemRoot, GameObject lockIcon, UILabel label = null)
	{
		// Dictionary.Add throws if the same slot is attached twice.
		mainItems.Add(type, new PreviewItem(CreateIcon(itemRoot), lockIcon, label));
	}

	/// <param name="parent">ItemIconの親となるノード</param>
	/// <returns>装備アイテムのアイコン</returns>
	private ItemIconComponent CreateIcon(GameObject parent)
	{
		GameObject original = ItemIconComponent.ItemIconPrefab;
		GameObject iconObject = NGUITools.AddChild(parent, original);
		ItemIconComponent icon = iconObject.AddComponent<ItemIconComponent>();

		// A long press on an empty icon does nothing. On an icon with an item it opens the detail
		// view with the LockSceneChangeButtons UI type.
		icon.OnLongTapItemButton = (item) =>
		{
			if (item == null)
			{
				return;
			}

			LANRIVEX.Task.CommonUITask.OpenItemDetail(item, CommonItemDetailComponent.eUIType.LockSceneChangeButtons);
		};
		return icon;
	}

	/// <summary>
	/// サポートスロットのアイコン作成
	/// </summary>
	private void MakeSupportItems()
	{
		GameObject prefab = Resources.Load("UI/Common/Component/pre_Grp_ItemFrame") as GameObject;

		// Creates twenty frames named 'SubItem00' to 'SubItem19'. The loop in Setup indexes
		// supportItems by position up to the same count of twenty.
		for (byte i = 0; i < 20; i++)
		{
			GameObject itemFrameObject = GameObject.Instantiate(prefab);
			itemFrameObject.name = "SubItem" + i.ToString("00");
			itemFrameObject.transform.SetParentAndReset(supportGrid.transform);

			// The frame prefab's own 'icon0' child serves as that slot's lock icon.
			Art_GameObjectList art_gol = itemFrameObject.GetComponent<Art_GameObjectList>();
			GameObject lockIcon = art_gol.FindByName("icon0");

			supportItems.Add(new PreviewItem(CreateIcon(itemFrameObject), lockIcon, null));
		}

		// Layout waits for Update instead of running here.
		requestReposition = true;
	}

	/// <summary>
	/// 武器を装備セットを参照してセットする
	/// </summary>
	/// <param name="editItem">編集する装備一式</param>
	public  void Setup(LANRIVEX.Utils.Equipment editItem)
	{
		// Example: with 2 weapon slots unlocked, WEAPON1 and WEAPON2 (i = 0, 1) are open and
		// WEAPON3 (i = 2) is locked.
		int numWeapon = G.RestrictionFeature.GetAvailableEquipmentSlotCont(LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION.WEAPON);

		// 武器のスロットを設定
		for (int i = 0; i < weaponSlot.Length; i++)
		{
			bool isLock = numWeapon <= i;
			CharacterInfoForEquipment.eEQUIPMENT slot = weaponSlot[i];
			ItemInfo item = editItem.GetItemInfo(slot);
			SetMainItem(slot, item, isLock);
		}

		// Accessory, body and head each lock only when their region's unlocked count is zero.
		bool isLockAccessory = G.RestrictionFeature.GetAvailableEquipmentSlotCont(LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION.ACCESSORY) == 0;
		const CharacterInfoForEquipment.eEQUIPMENT accessorySlot = CharacterInfoForEquipment.eEQUIPMENT.ACCESSORY;
		ItemInfo accessoryItem = editItem.GetItemInfo(accessorySlot);
		SetMainItem(accessorySlot, accessoryItem, isLockAccessory);

		bool isLockBody = G.RestrictionFeature.GetAvailableEquipmentSlotCont(LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION.BODY) == 0;
		const CharacterInfoForEquipment.eEQUIPMENT bodySlot = CharacterInfoForEquipment.eEQUIPMENT.BODY;
		ItemInfo bodyItem = editItem.GetItemInfo(bodySlot);
		SetMainItem(bodySlot, bodyItem, isLockBody);

		bool isLockHead = G.RestrictionFeature.GetAvailableEquipmentSlotCont(LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION.HEAD) == 0;
		const CharacterInfoForEquipment.eEQUIPMENT headSlot = CharacterInfoForEquipment.eEQUIPMENT.HEAD;
		ItemInfo headItem = editItem.GetItemInfo(headSlot);
		SetMainItem(headSlot, headItem, isLockHead);

		// Skipped when there was no 'grid0', because no support items exist in that case.
		if (supportGrid != null)
		{
			int numSub = G.RestrictionFeature.GetAvailableEquipmentSlotCont(LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION.NORMAL);

			List<ulong> items = editItem.SubItemIds;
            // Example: with 5 slots unlocked and 3 ids, slots 0 to 2 show items, slots 3 and 4 are
            // blank and open, and slots 5 to 19 show lock icons.
            for (int i = 0; i < 20; i++)
			{
				bool isLock = numSub <= i;
				ItemInfo item = null;
				if (i < items.Count)
				{
					// Each stored id is looked up in the player's inventory. An id that is not
					// found leaves item null, so the slot shows as empty.
					item = G.ItemInventory.Inventory.Find(hasitem => hasitem.Id == items[i]);
				}
				SetSubItem(i, item, isLock);
			}
		}
	}

	/// <summary>
	/// 装備と装備品の見た目を変更
	/// </summary>
	/// <param name="slot">装備部位の列挙型</param>
	/// <param name="item">セットする装備</param>
	/// <param name="isSlotLock">スロットが解放されているかどうか</param>
	private void SetMainItem(CharacterInfoForEquipment.eEQUIPMENT slot, ItemInfo item, bool isSlotLock)
	{
		mainItems[slot].SetItemInfo(item, isSlotLock);
		// Label text is written only for a locked slot that has both a table id and a label
		// object. An unlocked slot's label text is not touched.
		if (!isSlotLock)
		{
			return;
		}
		if (!lockLabelIDs.ContainsKey(slot))
		{
			return;
		}
		if (mainItems[slot].LockLabel == null)
		{
			return;
		}
		mainItems[slot].LockLabel.text = LANRIVEX.Tables.String.ConvertString(lockLabelIDs[slot]);
	}

	/// <summary>
	/// 装備品のみセットする
	/// </summary>
	/// <param name="index">スロットのインデックス番号</param>
	/// <param name="item">セットする装備</param>
	/// <param name="isSlotLock">スロットが解放されているかどうか</param>
	private void SetSubItem(int index, ItemInfo item, bool isSlotLock)
	{
		supportItems[index].SetItemInfo(item, isSlotLock);
	}

	private void Update()
	{
		if (requestReposition)
		{
			if (supportGrid != null)
			{
				// Runs once after MakeSupportItems requests it, and the flag is cleared even when
				// there is no grid.
				supportGrid.Reposition();
			}

			requestReposition = false;
		}
	}
}
