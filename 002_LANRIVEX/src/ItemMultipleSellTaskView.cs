/*
 * Loads the item-sale panel through its own UIManager, adds a SelectSellItemIconListComponent if
 * the panel lacks one, and wraps it in a controller whose Setup reports through onComplete.
 */
using System;
using UnityEngine;

public class ItemMultipleSellTaskView
{
	private const string taskPrefabPath = "UI/Common/Component/pre_Pnl_ItemSaleList";
	private UIManager uiManager;
	public ItemMultipleSellTaskController Controller;

	public ItemMultipleSellTaskView ()
	{
	}

	public void initialize (Action onComplete)
	{
		uiManager = new UIManager ();
		var panelPrefab = uiManager.addPanel (taskPrefabPath);
		var gameObj = uiManager.getTransform (panelPrefab).gameObject;
		var list = gameObj.GetComponent<SelectSellItemIconListComponent> ();
		if (list == null)
		{
			list = gameObj.AddComponent<SelectSellItemIconListComponent> ();
		}
		Controller = new ItemMultipleSellTaskController (list);
		Controller.Setup (onComplete);
	}

	public void Release ()
	{
		// The controller releases its list before the UI manager cleans up the panel.
		Controller.OnRelease ();
		uiManager.cleanUp ();
	}
}
