/*
 * Shows an item's active jewel combo effects. The setup pass collects six small jewel icons and
 * three parameter views by child name. UpdateUI hides them all, then for each combo shows as many
 * icons as it needs plus one parameter view.
 */
using UnityEngine;
using LANRIVEX.Tables;
using System.Collections.Generic;

public class JewelSetEffectOfItemSetComponent : GameObjectListComponentBase 
{
	private Dictionary<int, UISprite> setEffectJewelIcon = new Dictionary<int, UISprite> ();
	private Dictionary<int, ItemSetEffectParamViewComponent> paramViews = new Dictionary<int, ItemSetEffectParamViewComponent>();

	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		base.SetupByGameObjectData (obj);

		switch (obj.name) {
		case "icon0":
			setEffectJewelIcon.Add (0, obj.GetComponent<UISprite> ());
			break;
		case "icon1":
			setEffectJewelIcon.Add (1, obj.GetComponent<UISprite> ());
			break;
		case "icon2":
			setEffectJewelIcon.Add (2, obj.GetComponent<UISprite> ());
			break;
		case "icon3":
			setEffectJewelIcon.Add (3, obj.GetComponent<UISprite> ());
			break;
		case "icon4":
			setEffectJewelIcon.Add (4, obj.GetComponent<UISprite> ());
			break;
		case "icon5":
			setEffectJewelIcon.Add (5, obj.GetComponent<UISprite> ());
			break;
		case "list0":
			paramViews.Add (0, obj.obj.AddComponent<ItemSetEffectParamViewComponent>());
			break;
		case "list1":
			paramViews.Add (1, obj.obj.AddComponent<ItemSetEffectParamViewComponent>());
			break;
		case "list2":
			paramViews.Add (2, obj.obj.AddComponent<ItemSetEffectParamViewComponent>());
			break;
		}
	}

	public void UpdateUI(ItemInfo iteminfo)
	{
		List<JewelComboEffectInfo> comboInfo = iteminfo.GetComboEffectInfoList ();

		foreach (var ui in setEffectJewelIcon) {
			ui.Value.gameObject.SetActive (false);
		}

		foreach (var ui in paramViews) {
			ui.Value.Hide (true);
		}

		int index = 0;
		int current = 0;
		// Icons are filled in sequence across combos, e.g. combos needing 2 and 3 jewels light
		// icons 0–1, then 2–4, and use views 0 and 1. More than six icons or three combos in total
		// would index keys the dictionaries do not hold.
		foreach (var combo in comboInfo) {
			for (int i=0 ; i < combo.CurrentEffectData.needCount ; i++) {
				setEffectJewelIcon [i+index].gameObject.SetActive (true);
				setEffectJewelIcon [i+index].spriteName = string.Format ("spr_gem_smallIcon_{0}", combo.CurrentEffectData.series);
			}
			paramViews [current].Hide (false);
			paramViews [current].SetData (combo , false);
			index += combo.CurrentEffectData.needCount;
			current++;
		}
	}
}
