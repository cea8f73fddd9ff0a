/*
 * Builds a hidden popup panel listing four rows of evolution items, each row filled from a fixed
 * table of master item ids and the player's stock. AddPanel registers the prefab with the UI
 * manager and attaches this component. Setup collects the open and close tweens and the background
 * collider, and creates one row per list node with its title. Open shows the panel, refreshes
 * every row and plays the open tween. Close plays the close tween and hides the collider and the
 * panel only after it finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class EvolveItemInventoryComponent : GameObjectListComponentBase
{
	private enum eAnimationType
	{
		Open,
		Close,
	}

	/// <summary>進化アイテム画面のPrefabパス</summary>
	private const string pnlEvolveItemsPath = "UI/Common/Component/pre_Pnl_EvolveItems";

	/// <summary>アニメーションリスト</summary>
	private Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	/// <summary>背景コライダー</summary>
	private Collider backscreenCollider;

	/// <summary>進化アイテムリスト</summary>
	private List<EvolveItemIconListComponent> evolveIconList = new List<EvolveItemIconListComponent>();

	/// <summary>進化アイテムリストの数</summary>
	private static int EvolveItemCountByClassCode = 4;

	/// <summary>進化アイテムのIDリスト</summary>
	private static uint[][] itemIds = new uint[][]{new uint[]{13111328,13111360,13111392},
													new uint[]{13115424,13115456,13115488},
													new uint[]{13119520,13119552,13119584},
													new uint[]{0,13123616,0}};

	public static EvolveItemInventoryComponent AddPanel(UIManager uimanager)
	{
		ushort EvolveItemInvID = uimanager.addPanel(pnlEvolveItemsPath);
		GameObject evolveItemPanel = uimanager.getTransform(EvolveItemInvID).gameObject;
		return evolveItemPanel.AddComponent<EvolveItemInventoryComponent>();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
			case "text0":
				obj.GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(327697u, 1);
				break;
			case "tween0":
				animations.Add(eAnimationType.Open, obj.GetComponent<Art_UIPlayTweens>());
				animations[eAnimationType.Open].AttachTweenObserver();
				break;
			case "tween1":
				animations.Add(eAnimationType.Close, obj.GetComponent<Art_UIPlayTweens>());
				animations[eAnimationType.Close].AttachTweenObserver();
				break;
			case "collision":
				backscreenCollider = obj.GetComponent<Collider>();
				break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		// Titles are matched by index to list0 to list3, so this array needs at least
		// EvolveItemCountByClassCode entries.
		uint[] titles = new uint[] { 393234u, 393235u, 393236u, 393237u };

		for (int i = 0; i < EvolveItemCountByClassCode; i++)
		{
			GameObject icon = this.CurrentGameObjectList.FindByName("list" + i);
			EvolveItemIconListComponent iconListComp = icon.AddComponent<EvolveItemIconListComponent>();
			iconListComp.SetTitle(titles[i]);
			evolveIconList.Add(iconListComp);
		}

		this.gameObject.SetActive(false);
	}

	public void Open()
	{
		gameObject.SetActive(true);
		// evolveIconList has one entry per row built above, so its count never exceeds the rows in
		// itemIds.
		for (int i = 0; i < evolveIconList.Count; i++)
		{
			evolveIconList[i].SetData(itemIds[i]);
		}
		backscreenCollider.gameObject.SetActive(true);
		animations[eAnimationType.Open].Play();
	}

	public void Close()
	{
		animations[eAnimationType.Close].Play(() =>
		{
			backscreenCollider.gameObject.SetActive(false);
			gameObject.SetActive(false);
		});
	}
}
