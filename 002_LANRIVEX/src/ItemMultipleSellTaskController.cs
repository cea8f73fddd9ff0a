/*
 * Drives a multi-item sell screen. It keeps the current class filter and hands the filtered items
 * to the icon list component. On confirmation it sums sell prices, shows a warning dialog if the
 * stacked inventory reports that the gold would overflow, then shows a confirm dialog that posts a
 * sell-confirmed message to the ItemSell task. UpdateList and SortUpdateByClass both pass through
 * GetFilteredItemList, so the stored class decides what every refresh shows.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using UnityEngine;

public class ItemMultipleSellTaskController
{
	public SelectSellItemIconListComponent ItemIconllList;
	/// <summary>
	/// Starts at ALL, so the first UpdateList shows every item; only SortUpdateByClass changes it.
	/// </summary>
	private eCLASS activeSortClass = eCLASS.ALL;

	public ItemMultipleSellTaskController (SelectSellItemIconListComponent list)
	{
		ItemIconllList = list;
		// When the list asks to extend the inventory, the release dialog opens and its completion
		// makes the list re-read its maximum.
		ItemIconllList.OnExtensionInventory = () => {
			CommonUITask.OpenInventoryReleasedItemLimits(() => {
				ItemIconllList.RefreshInventoryMaximum();
			});
		};
	}

	public void Setup (Action onComplete)
	{
		ItemIconllList.Setup (activeSortClass, onComplete);
	}

	public void UpdateList (List<ItemInfo> list)
	{
		List<ItemInfo> filteredItemList = GetFilteredItemList (list, activeSortClass);
		ItemIconllList.UpdateItemList (filteredItemList, activeSortClass);
	}

	public void SetSelectedItems (List<ItemInfo> selectedItems)
	{
		ItemIconllList.SetSelectedItems (selectedItems);
	}

	public void SortUpdateByClass (eCLASS classcode, List<ItemInfo> list)
	{
		activeSortClass = classcode;
		UpdateList (list);
	}

	/// <summary>
	/// Keeps input order: with ALL every item passes, otherwise only items whose master class code
	/// equals the given class.
	/// </summary>
	List<ItemInfo> GetFilteredItemList (List<ItemInfo> displayAllItemList, eCLASS activeClas)
	{
		List<ItemInfo> filteredItemList = new List<ItemInfo> ();
		displayAllItemList.ForEach ((ItemInfo info) => {
			if(activeClas == eCLASS.ALL || info.Master.GetClassCode () == activeClas)
			{
				filteredItemList.Add(info);
			}
		});
		return filteredItemList;
	}

	public void OpenConfirmSellModal (List<ItemInfo> sellItems, Action onBack)
	{
		// Summed as int, then cast to uint for the overflow check; for example, items at 100, 250
		// and 50 give 400.
		int totalSellingPrice = 0;
		sellItems.ForEach ((ItemInfo item) => {
			totalSellingPrice += item.SellPrice();
		});

		// The confirm dialog appears only once the overflow check passes or its warning is
		// accepted; Back at either dialog calls onBack.
		CheckAndOpenMoneyWarning ((uint)totalSellingPrice, onBack, () => {
			var confirmMessage = LANRIVEX.Tables.String.Format(395218, sellItems.Count, string.Format(ValueTextFormat.LargeValueTextFormat, totalSellingPrice));
			CommonUITask.ShowBackOkDialog(confirmMessage, onBack, () => {
				G.taskScheduler.PostMessage(TaskType.ItemSell, (ushort)SellMessages.PostMessage.ON_SELL_CONFIRMED, null);
			});
		});
	}

	void CheckAndOpenMoneyWarning (uint totalSellingPrice, Action onBack, Action onNext)
	{
		// If the gold would overflow, the warning dialog's OK continues to onNext; otherwise
		// onNext runs at once.
		if(G.StackedItemInventory.IsItemOverflow (EtcItemData.Gold.ItemId, totalSellingPrice))
		{
			const int id = 394329;
			var message = LANRIVEX.Tables.String.ConvertString(id);
			CommonUITask.ShowBackOkDialog(message,onBack, onNext);
		}
		else
		{
			onNext();
		}
	}

	public void OnRelease ()
	{
		ItemIconllList.OnRelease ();
	}
}
