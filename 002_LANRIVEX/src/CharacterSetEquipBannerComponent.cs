/*
 * Shows one equipment set as a list entry, with its name, combined battle power and weapon and
 * body icons, plus a button that hands the set back through OnEditEquipSet. SetupByGameObjectData
 * caches the labels, wires the button and builds the two icons. Setup needs those fields filled
 * first; it then fills them from an EditEquipmentSet and keeps that set for the callback.
 */
using System;
using LANRIVEX.Tables;
using UnityEngine;

/// <summary>
/// 装備セット選択画面の一項目
/// </summary>
public class CharacterSetEquipBannerComponent : GameObjectListComponentBase
{
	/// <summary>
	/// セットのボタン
	/// </summary>
	private UIButton editButton;

	/// <summary>
	/// セットのボタンの名前
	/// </summary>
	private UILabel setName;

	/// <summary>
	/// セットの戦力
	/// </summary>
	private UILabel battlePower;

	/// <summary>
	/// ウェポンのアイテム
	/// </summary>
	private ItemIconComponent weaponItem;

	/// <summary>
	/// ボディのアイテム
	/// </summary>
	private ItemIconComponent bodyItem;

	/// <summary>
	/// 編集する装備情報
	/// </summary>
	private CharacterEquipSetController.EditEquipmentSet editEquipmentSet;

	/// <summary>
	/// 装備編集のコールバック
	/// </summary>
	public Action<CharacterEquipSetController.EditEquipmentSet> OnEditEquipSet;

	/// <summary>
	/// 装備編集のコールバック
	/// </summary>
	private void editEquipSet()
	{
		// Sends the set stored by the latest Setup. Before any Setup that field is null, and with
		// no listener attached the click does nothing.
		if (OnEditEquipSet != null)
				OnEditEquipSet(editEquipmentSet);
	}

	private ItemIconComponent CreateIcon(CharacterInfoForEquipment.eEQUIPMENT equipmentType, GameObject parent)
	{
		GameObject original = ItemIconComponent.ItemIconPrefab;
		// Instantiates the shared icon prefab under the given node and adds a new
		// ItemIconComponent to the copy.
		GameObject iconObject = NGUITools.AddChild(parent, original);
		return iconObject.AddComponent<ItemIconComponent>();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name)
		{
			case "button":
				editButton = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(editButton.onClick, editEquipSet);
				break;
			case "text0":
				setName = obj.obj.GetComponent<UILabel>();
				break;
			case "text1":
				battlePower = obj.obj.GetComponent<UILabel>();
				break;
			case "node0":
				weaponItem = CreateIcon(CharacterInfoForEquipment.eEQUIPMENT.WEAPON1, obj.obj);
				break;
			case "node1":
				bodyItem = CreateIcon(CharacterInfoForEquipment.eEQUIPMENT.BODY, obj.obj);
				break;
		}
	}

	public void Setup(ItemBattleStatus characterStatus, CharacterEquipSetController.EditEquipmentSet item)
	{
		editEquipmentSet = item;
		setName.text = item.Data.Name;
		// A blank set shows "-" for power and hides both icons rather than showing empty ones.
		if (!item.IsBlank)
		{
			// Battle power is the set's summed item status plus the character's own status, not
			// the items alone.
			battlePower.text = (item.Data.Equipment.GetTotalStatus() + characterStatus).TotalBattlePower.ToString();
			
			ItemInfo weaponItemInfo = item.Data.Equipment.GetItemInfo(CharacterInfoForEquipment.eEQUIPMENT.WEAPON1);
			weaponItem.gameObject.SetActive(true);
			weaponItem.Initialize(weaponItemInfo);

			ItemInfo bodyItemInfo = item.Data.Equipment.GetItemInfo(CharacterInfoForEquipment.eEQUIPMENT.BODY);
			bodyItem.gameObject.SetActive(true);
			bodyItem.Initialize(bodyItemInfo);
		}
		else
		{
			battlePower.text = "-";
			weaponItem.gameObject.SetActive(false);
			bodyItem.gameObject.SetActive(false);
		}

		// The button follows the set's lock flag whether or not the set is blank.
		editButton.isEnabled = !item.IsButtonLock;
	}
}
