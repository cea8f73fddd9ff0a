/*
 * Item detail area that switches between three layouts given by eUIType. SetupByGameObjectData
 * attaches an item set component, a socket view placed under "node0" of the second list, and a set
 * effect component. It routes their callbacks into private handlers that forward to OnItemChange,
 * OnItemDetail and OnTapSlot. Initialize picks the layout, and UpdateUI pushes the item into all
 * three parts whichever is visible.
 */
using System;
using UnityEngine;

public class ItemJewelDetailComponent : GameObjectListComponentBase
{
	public enum eUIType 
	{
		ItemInfo,
		SocketInfo,
		ItemSetEffect
	}

	public static string PrefabPath { get { return "UI/Common/Component/pre_Grp_itemGemDetail"; } }
	private JewelEquipmentItemSetComponent itemSetComponent;
	private JewelSetEffectOfItemSetComponent setEffectComponent;
	private JewelSocketViewComponent jewelSocket;
	private GameObject jewelScoketRoot;
	public Action OnItemChange;
	public Action OnItemDetail;
	public Action<JewelInfo> OnTapSlot;

	public static ItemJewelDetailComponent Instantiate(GameObject parent)
	{
		var res = Resources.Load(PrefabPath) as GameObject;
		var uiRoot = NGUITools.AddChild(parent, res);
		return uiRoot.AddComponent<ItemJewelDetailComponent>();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
		case "list0":
			itemSetComponent = obj.obj.AddComponent<JewelEquipmentItemSetComponent>();
			itemSetComponent.OnChange = PushChange;
			itemSetComponent.OnDetail = PushDetail;
			break;
		case "list1":
			jewelScoketRoot = obj.obj;
			// The socket view is created under the "node0" entry of this child's own object list,
			// while jewelScoketRoot keeps the list object so the whole socket area can be toggled.
			jewelSocket = JewelSocketViewComponent.InstantiateComponent(obj.GetComponent<Art_GameObjectList>().FindByName("node0"));
			jewelSocket.OnTapSlot = TapJewelSlot;
			break;
		case "list2":
			setEffectComponent = obj.obj.AddComponent<JewelSetEffectOfItemSetComponent>();
			break;
		}
	}


	/// <summary>
	/// ItemInfo shows the item set with its buttons. SocketInfo shows only the socket area.
	/// ItemSetEffect shows the item set without its change and detail buttons, plus the set effect
	/// panel. The socket button flag is applied even when the socket area is hidden.
	/// </summary>
	public void Initialize(eUIType uiType,bool enableSocketButton = true)
	{
		jewelScoketRoot.SetActive(uiType == eUIType.SocketInfo);
		jewelSocket.SetButtonsEnable(enableSocketButton);

		itemSetComponent.gameObject.SetActive((uiType == eUIType.ItemInfo) || uiType == eUIType.ItemSetEffect);
		itemSetComponent.changeButton.gameObject.SetActive(uiType != eUIType.ItemSetEffect);
		itemSetComponent.detailButton.gameObject.SetActive(uiType != eUIType.ItemSetEffect);
		itemSetComponent.detailIcon.gameObject.SetActive(uiType != eUIType.ItemSetEffect);
		setEffectComponent.gameObject.SetActive(uiType == eUIType.ItemSetEffect);
	}


	public void UpdateUI(ItemInfo iteminfo)
	{
		// A null item leaves the previous contents in place.
		if (iteminfo != null)
		{
			itemSetComponent.UpdateUI(iteminfo);
			setEffectComponent.UpdateUI(iteminfo);
			jewelSocket.UpdateSocketView(iteminfo);
		}
	}

	public void SelectSocketToggle(int index)
	{
		jewelSocket.SelectSocketToggle(index);
	}

	private void PushChange()
	{
		// The click sound plays only when a listener is attached, so a press with no handler does
		// nothing.
		if (OnItemChange != null)
		{
			G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);
			OnItemChange();
		}
	}

	private void PushDetail()
	{
		if (OnItemDetail != null)
		{
			G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);
			OnItemDetail();
		}
	}

	private void TapJewelSlot(JewelInfo jewel)
	{
		if (OnTapSlot != null) OnTapSlot(jewel);
	}

}
