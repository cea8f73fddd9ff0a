/*
 * Holds one equipment slot's item icon and jewel-socket view so both can be updated together.
 * SetItemInfo passes the item and lock flag to the icon and wires socket taps to open the socket
 * detail.
 */
using UnityEngine;


public class JewelTabItemInfoComponent : MonoBehaviour
{
	public EquipItemIconComponent ItemIcon;
	public SmallJewelSocketViewComponent JewelSocketView;

	/// <summary>
	/// Reads through ItemIcon, so it can only be used after Initialize has set ItemIcon.
	/// </summary>
	public LANRIVEX.Utils.Equipment.RegionSlot RegionSlot { get { return ItemIcon.RegionSlot; } }

	public void Initialize(EquipItemIconComponent icon, SmallJewelSocketViewComponent socket, bool isLock)
	{
		ItemIcon = icon;
		JewelSocketView = socket;
	}

	public void SetItemInfo(ItemInfo iteminfo, bool isLock)
	{
		// The icon receives the lock flag; the socket view receives the same item and this
		// component's tap handler.
		ItemIcon.Initialize(iteminfo, isLock);
		JewelSocketView.UpdateSocketView(iteminfo, OnJewelButton);
	}

	public void OnJewelButton(ItemInfo item)
	{
		if (item != null && item.Id != 0)
		{
			LANRIVEX.Task.CommonUITask.OpenItemSocketDetail(item);
		}
	}
}
