/*
 * Shows the items received from a multiple gacha draw as a grid of pooled icons. Open stores the
 * close callback, and a coroutine fills the icons, repositions the grid and plays the open tween.
 * The close button or back key plays the close tween, which ends by calling that callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class GachaResultItemListComponent : GameObjectListComponentBase
{
	private enum eANIMATION {
		OPEN,
		CLOSE
	}

	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
	private List<ItemIconComponent> itemIcons = new List<ItemIconComponent>();

	private System.Action OnClosed
	{
		get; set;
	}

	private UIGrid itemIconGrid;

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData (obj);
		switch(obj.name)
		{
		case "node0":
			itemIconGrid = obj.obj.GetComponent<UIGrid>();
			// Placeholder children are removed and hideInactive is set so hidden icons take no
			// grid cell; then Constants.GACHA_MULTIPLE_NUM icons are created hidden.
			itemIconGrid.gameObject.DestroyAllChildren();
			itemIconGrid.hideInactive = true;
			MakeItemIcons();
			break;
		case "button0":
			var button = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(button.onClick, OnClose);
			button.gameObject.AddComponent<UIBackKeyEventComponent>();
			break;
		case "tween0":
			anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "text0":
			var label = obj.obj.GetComponent<UILabel>();
			label.text = LANRIVEX.Tables.String.ConvertString(357709u);
			break;
		}
	}

	private void MakeItemIcons()
	{
		var iconPrefab = ItemIconComponent.ItemIconPrefab;
		for (var i = 0; i < Constants.GACHA_MULTIPLE_NUM; i++) {
			var iconObject = NGUITools.AddChild(itemIconGrid.gameObject, iconPrefab);
			itemIcons.Add(iconObject.AddComponent<ItemIconComponent>());
			iconObject.SetActive(false);
		}
	}

	public void Open(List<ItemInfo> gottenItems, System.Action onClosed)
	{
		OnClosed = onClosed;
		StartCoroutine(OpenProgress(gottenItems));
	}

	private System.Collections.IEnumerator OpenProgress(List<ItemInfo> gottenItems)
	{
		SetupIcons(gottenItems);
		// Waits one fixed update before repositioning again and opening.
		yield return new WaitForFixedUpdate();
		itemIconGrid.Reposition();
		anim[eANIMATION.OPEN].Play();
	}

	private void SetupIcons(List<ItemInfo> gottenItems)
	{
		for (var i = 0; i < itemIcons.Count; i++) {
			// Only the first gottenItems.Count icons are shown: with 10 icons and 3 items, icons 0
			// to 2 are filled and the rest hidden, and items past the icon count are not shown.
			itemIcons[i].gameObject.SetActive(i < gottenItems.Count);
			if (i < gottenItems.Count) {
				itemIcons[i].Initialize(gottenItems[i]);
			}
		}
		itemIconGrid.Reposition();
	}

	private void OnClose()
	{
		G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
		anim[eANIMATION.CLOSE].Play(OnClosed);
	}
}
