/*
 * Shows an item icon for an equipment slot that stores its region and slot number and can display
 * the item's first skill name. Taps are reported through OnEquipIconButton after the base tap
 * handling runs. InstantiateItemIcon places the equip-skill prefab under a parent, reuses or adds
 * the component and initializes it in one step.
 */
using LANRIVEX.Utils;using UnityEngine;
using System;
using Object = UnityEngine.Object;

/// <summary>
/// 装備のアイコン表示
/// </summary>
public class EquipItemIconComponent : ItemIconComponent
{
	public Equipment.RegionSlot RegionSlot;

	/// <summary>
	/// 装備アイコンタップ時のコールバック
	/// </summary>
	public System.Action<EquipItemIconComponent> OnEquipIconButton;

	/// <summary>
	/// スキル名BG
	/// </summary>
	private UISprite skillNameBG;

	/// <summary>
	/// スキル名
	/// </summary>
	private UILabel skillNameLabel;

	/// <summary>
	/// スキル名を表示するかどうか
	/// </summary>
	private bool isEnableSkillName;

	public static GameObject ItemIconPrefab
	{
		get { return Resources.Load("UI/Common/Component/pre_Btn_ItemIcon_EquipSkill") as GameObject; }
	}

	public static EquipItemIconComponent InstantiateItemIcon(GameObject parent, Equipment.eEQUIPMENT_REGION region, byte slot, Action<EquipItemIconComponent> OnEquipIcon, bool isEnableSkillNameNode = false)
	{
		var itemIconObject = NGUITools.AddChild(parent, ItemIconPrefab);
		// The prefab may already carry this component, so one is added only when it is missing.
		var component = itemIconObject.GetComponent<EquipItemIconComponent>();
		if (component == null)
		{
			component = itemIconObject.AddComponent<EquipItemIconComponent>();
		}
		component.InitializeEquipIconButton(region, slot, OnEquipIcon, isEnableSkillNameNode);
		return component;
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
			case "text0":
				skillNameLabel = obj.GetComponent<UILabel>();
				break;
			case "icon13":
				skillNameBG = obj.GetComponent<UISprite>();
					break;
		}
	}

	protected override void SetItemInfo(ItemInfo info)
	{
		base.SetItemInfo(info);

		// Skill
		skillNameBG.gameObject.SetActive(isEnableSkillName && info != null);
		if (info == null)
			return;
		// The name comes from the table row for the item master's skill1 entry.
		LANRIVEX.Tables.Skill skill = new LANRIVEX.Tables.Skill(info.Master.skill1);
		var skillName = skill.skill_name_str_id;
		skillNameLabel.text = skillName;
	}

	protected override void SetEmptyIcon()
	{
		base.SetEmptyIcon();
		// Clearing the icon also hides the skill name background.
		skillNameBG.gameObject.SetActive(false);
	}

	public virtual void InitializeEquipIconButton(Equipment.eEQUIPMENT_REGION region, byte slot, Action<EquipItemIconComponent> onEquipIcon, bool isEnableSkillName = false)
	{
		this.RegionSlot = new Equipment.RegionSlot {
			Region = region,
			Slot = slot
		};
		this.OnEquipIconButton = onEquipIcon;
		this.isEnableSkillName = isEnableSkillName;
	}

	public override void OnItemButton()
	{
		// Base handling runs before the slot callback fires.
		base.OnItemButton();

		if (this.OnEquipIconButton != null)
			this.OnEquipIconButton(this);
	}
}
