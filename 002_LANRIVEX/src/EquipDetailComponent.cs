/*
 * Shows an equipment item's status changes as twenty per-stat rows grouped into base stats,
 * elements and status effects, plus level and evolution labels. SetupByGameObjectData creates one
 * ItemStatusParamViewComponent per stat in three child panels and records it by status type. One
 * SetData overload compares a class's whole equipment with and without a candidate item in a
 * region slot; the other compares one item's status without and with its jewel effect. Both write
 * to every recorded row, and the labels need the "list5" panel to have been found.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


public class EquipDetailComponent : GameObjectListComponentBase
{
	/// <summary>
	/// Loads on each access; the as cast yields null when the resource is missing or not a
	/// GameObject.
	/// </summary>
	public static GameObject Prefab { get { return Resources.Load("UI/Common/Component/pre_Grp_equipDetail") as GameObject; } }
	
	/// <summary>
	/// Keyed by status; SetupParamView writes through the indexer, so a repeated type replaces the
	/// earlier row instead of throwing.
	/// </summary>
	private Dictionary<LANRIVEX.Tables.Item.eStatus, ItemStatusParamViewComponent> statusViews = new Dictionary<LANRIVEX.Tables.Item.eStatus, ItemStatusParamViewComponent>();
	private Art_GameObjectList evolution;
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		
		switch (obj.name) {
		case "list0":
			// Base stats panel: seven rows, "list0" to "list6", plus a header label "text0" set
			// from the string table.
			var onGoPanel = obj.obj.GetComponent<Art_GameObjectList>();
			SetupParamView(LANRIVEX.Tables.Item.eStatus.HP, onGoPanel.FindByName("list0"));
			SetupParamView(LANRIVEX.Tables.Item.eStatus.Attack, onGoPanel.FindByName("list1"));
			SetupParamView(LANRIVEX.Tables.Item.eStatus.Defense, onGoPanel.FindByName("list2"));
			SetupParamView(LANRIVEX.Tables.Item.eStatus.Accuracy, onGoPanel.FindByName("list3"));
			SetupParamView(LANRIVEX.Tables.Item.eStatus.Evasion, onGoPanel.FindByName("list4"));
			SetupParamView(LANRIVEX.Tables.Item.eStatus.Critical, onGoPanel.FindByName("list5"));
			SetupParamView(LANRIVEX.Tables.Item.eStatus.Technique, onGoPanel.FindByName("list6"));
			
			onGoPanel.FindByName("text0").GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(105562, 1);
			
			break;
		case "list1":
			// Element panel: five rows and no header text.
			var elementPanel = obj.obj.GetComponent<Art_GameObjectList>();
			SetupParamView(LANRIVEX.Tables.Item.eStatus.Fire, elementPanel.FindByName("list0"));
			SetupParamView(LANRIVEX.Tables.Item.eStatus.Water, elementPanel.FindByName("list1"));
			SetupParamView(LANRIVEX.Tables.Item.eStatus.Tree, elementPanel.FindByName("list2"));
			SetupParamView(LANRIVEX.Tables.Item.eStatus.Light, elementPanel.FindByName("list3"));
			SetupParamView(LANRIVEX.Tables.Item.eStatus.Dark, elementPanel.FindByName("list4"));
			
			break;
		case "list4":
			// Status effect panel: eight rows, "list0" to "list7", plus a header label.
			var statusPanel = obj.obj.GetComponent<Art_GameObjectList>();
			SetupParamView(LANRIVEX.Tables.Item.eStatus.Blood, statusPanel.FindByName("list0"));
			SetupParamView(LANRIVEX.Tables.Item.eStatus.Poison, statusPanel.FindByName("list1"));
			SetupParamView(LANRIVEX.Tables.Item.eStatus.Sleep, statusPanel.FindByName("list2"));
			SetupParamView(LANRIVEX.Tables.Item.eStatus.Stun, statusPanel.FindByName("list3"));
			SetupParamView(LANRIVEX.Tables.Item.eStatus.Vaporize, statusPanel.FindByName("list4"));
			SetupParamView(LANRIVEX.Tables.Item.eStatus.StatusDown, statusPanel.FindByName("list5"));
			SetupParamView(LANRIVEX.Tables.Item.eStatus.ElementDown, statusPanel.FindByName("list6"));
			SetupParamView(LANRIVEX.Tables.Item.eStatus.BlockHeal, statusPanel.FindByName("list7"));

			statusPanel.FindByName("text0").GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(105557, 1);
			break;

		case "list5":
			evolution = obj.GetComponent<Art_GameObjectList>();
			
			evolution.FindByName("text0").GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(105561, 1);
			break;
		}
	}

	/// <summary>
	/// FindByName must return an object for each row name, since the result is dereferenced here.
	/// </summary>
	private void SetupParamView(LANRIVEX.Tables.Item.eStatus type, GameObject obj)
	{
		var component = obj.AddComponent<ItemStatusParamViewComponent>();
		component.Initialize(type);
		statusViews[type] = component;
	}

	public void SetData(LANRIVEX.Utils.Equipment.RegionSlot regionSlot , ItemInfo afterItem, LANRIVEX.Tables.eCLASS classcode)
	{
		// A matching ClassCode entry must exist; the comparison works on Clone() results, and the
		// after side is a second clone.
		var equipment = G.charactersEquipmentInfo.FirstOrDefault (equip => equip.ClassCode == (byte)classcode).Clone ();
		var currentStatus = equipment.GetTotalStatus ();

		var evolutionEquipment = equipment.Clone ();
		// A null afterItem equips id 0 into the slot, so the rows show the change from emptying
		// that slot.
		evolutionEquipment.Equipment.Equip (regionSlot, (afterItem == null ? 0 : afterItem.Id));
		var evolutionStatus = evolutionEquipment.GetTotalStatus ();

		// Every row gets both totals and the UpDown view type, whichever panel it belongs to.
		foreach (var data in statusViews) {
			data.Value.ShowDiffCompare(currentStatus, evolutionStatus, ItemStatusParamViewComponent.ViewType.UpDown);
		}

		// With a null afterItem the level and evolution labels keep their previous text.
		if (afterItem != null) {
			// 進化先 装備しているならば装備を切り替える
		    if (equipment.Equipment.IsEquipedItem(afterItem.Id))
			 {
				// Runs after both totals are taken, so the swap does not change the rows shown
				// above.
				var setItemId = equipment.Equipment.Get(regionSlot);
				equipment.Equipment.Swap(setItemId, afterItem.Id);
			}
			// テキスト変更
			evolution.FindByName("text1").GetComponent<UILabel>().text = LANRIVEX.Tables.String.Format(105565 , new object[]{afterItem.Level.ToString(), afterItem.GetMaxLevelCurrentEvolve().ToString()});
			// Evolution is shown one higher than stored: Evolution 2 with a max evolve count of 4
			// passes "3" and "4" to format 105565, the same format used for the level label.
			evolution.FindByName("text2").GetComponent<UILabel>().text = LANRIVEX.Tables.String.Format(105565 , new object[]{(afterItem.Evolution + 1).ToString(), afterItem.GetMaxEvolveCount().ToString()});
		}
	}
	public void SetData(ItemInfo currentItem)
	{
		// Rows show the difference from CurrentLevelStatus(false) to the jewel-inclusive status,
		// with the Diff view type rather than UpDown.
		var currentStatus = currentItem.CurrentLevelStatus (false);
		var evolutionStatus = currentItem.CurrentLevelStatusWithJewelEffect ();
		foreach (var data in statusViews) {
			data.Value.ShowDiffCompare(currentStatus, evolutionStatus, ItemStatusParamViewComponent.ViewType.Diff);
		}
		// テキスト変更
		evolution.FindByName("text1").GetComponent<UILabel>().text = LANRIVEX.Tables.String.Format(105565 , new object[]{currentItem.Level.ToString(), currentItem.GetMaxLevelCurrentEvolve().ToString()});
		evolution.FindByName("text2").GetComponent<UILabel>().text = LANRIVEX.Tables.String.Format(105565 , new object[]{(currentItem.Evolution + 1).ToString(), currentItem.GetMaxEvolveCount().ToString()});
	}
}
