/*
 * Builds the jewel-series filter for a popup list. It shows the popup's options and the button
 * sprite, and hands a filtered, sorted inventory to a callback. Initialize must run first: it
 * builds the option texts from the currently active series and subscribes PopupListOnChange to the
 * popup. A selection, from the popup or from RefreshList, goes through SortList. SortList records
 * CurrentOrderType, filters the global inventory by series and sorts it with SortDefault, passes
 * the result to OnUpdateItemList, then raises OnChange. Series lookups go through
 * orderTypeAndSeries, and option texts come from filterTextIdTable.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LANRIVEX.Tables;
using UniLinq;

public class JewelSortPopupListButtonComponent : MonoBehaviour {
	public enum eSortOrderType
	{
		Amethyst,
		Ruby,
		Diamond,
		Iolite,
		Emerald,
		Sapphire,
		Peridot,
		Garnet,
		Aquamarine,
		Jadeite,
		Topaz,
		Jet,
		All
	}

	/// <summary>
	/// The enum's integer value fills the two-digit slot, so Diamond (2) gives "txt_gem_sort_02"
	/// and All (12) gives "txt_gem_sort_12".
	/// </summary>
	private string sortButtonSpriteNameFormat = "txt_gem_sort_{0:D2}";
	/// <summary>
	/// All has no entry here, so it never counts as a series in GenerateOrderMenuList or
	/// SeriesToSortOrder.
	/// </summary>
	private Dictionary<eSortOrderType, LANRIVEX.Tables.Jewel.eSeries> orderTypeAndSeries = new Dictionary<eSortOrderType, LANRIVEX.Tables.Jewel.eSeries>()
	{
		{eSortOrderType.Garnet, LANRIVEX.Tables.Jewel.eSeries.Garnet},
		{eSortOrderType.Emerald, LANRIVEX.Tables.Jewel.eSeries.Emerald},
		{eSortOrderType.Jadeite, LANRIVEX.Tables.Jewel.eSeries.Jadeite},
		{eSortOrderType.Diamond, LANRIVEX.Tables.Jewel.eSeries.Diamond},
		{eSortOrderType.Aquamarine, LANRIVEX.Tables.Jewel.eSeries.Aquamarine},
		{eSortOrderType.Iolite, LANRIVEX.Tables.Jewel.eSeries.Iolite},
		{eSortOrderType.Amethyst, LANRIVEX.Tables.Jewel.eSeries.Amethyst},
		{eSortOrderType.Ruby, LANRIVEX.Tables.Jewel.eSeries.Ruby},
		{eSortOrderType.Peridot, LANRIVEX.Tables.Jewel.eSeries.Peridot},
		{eSortOrderType.Sapphire, LANRIVEX.Tables.Jewel.eSeries.Sapphire},
		{eSortOrderType.Topaz, LANRIVEX.Tables.Jewel.eSeries.Topaz},
		{eSortOrderType.Jet, LANRIVEX.Tables.Jewel.eSeries.Jet}
	};
	public Dictionary<eSortOrderType, LANRIVEX.Tables.Jewel.eSeries> OrderTypeAndSeries { get { return orderTypeAndSeries; } }

	private static Dictionary<eSortOrderType, uint> filterTextIdTable = new Dictionary<eSortOrderType, uint>()
	{
		{eSortOrderType.All, 2621453},
		{eSortOrderType.Garnet, 2621448},
		{eSortOrderType.Emerald, 2621445},
		{eSortOrderType.Jadeite, 2621450},
		{eSortOrderType.Diamond, 2621443},
		{eSortOrderType.Aquamarine, 2621449},
		{eSortOrderType.Iolite, 2621444},
		{eSortOrderType.Amethyst, 2621441},
		{eSortOrderType.Ruby, 2621442},
		{eSortOrderType.Peridot, 2621447},
		{eSortOrderType.Sapphire, 2621446},
		{eSortOrderType.Topaz, 2621451},
		{eSortOrderType.Jet, 2621452},
	};

	/// <summary>
	/// Null until Initialize runs; holds only All plus the types whose series is currently active.
	/// </summary>
	private Dictionary<eSortOrderType, string> orderTypeAndOrderText;

	[SerializeField] private UISprite SortOrderNameSprite;

	[SerializeField] private UIPopupList currentSortOrderPopupList;

	public eSortOrderType CurrentOrderType { get; private set; }

	/// <summary>
	/// Optional receiver of the filtered list; when it is null, selections still update state and
	/// fire OnChange.
	/// </summary>
	Action<List<JewelInfo>> OnUpdateItemList;

	public void Initialize(eSortOrderType defaultOrder, UISprite orderNameSprite, UIPopupList popupList, Action<List<JewelInfo>> onUpdateItemList = null)
	{
		orderTypeAndOrderText = GenerateOrderMenuList();
		SortOrderNameSprite = orderNameSprite;
		currentSortOrderPopupList = popupList;
		OnUpdateItemList = onUpdateItemList;
		// The popup's onChange is subscribed to PopupListOnChange, so later user picks go through
		// SortList.
		EventDelegate.Add(currentSortOrderPopupList.onChange, PopupListOnChange);
		SetOrderType(defaultOrder);
	}

	public void SetOrderType(eSortOrderType defaultOrder)
	{
		CurrentOrderType = defaultOrder;
		// Replaces the popup's items with the texts built for the active series. Set is then
		// called with notify off, so setting the default does not run PopupListOnChange or
		// refilter.
		currentSortOrderPopupList.items = orderTypeAndOrderText.Select(item => item.Value).ToList();
		// defaultOrder must be All or a type whose series is active, otherwise this indexer throws
		// KeyNotFoundException.
		currentSortOrderPopupList.Set(orderTypeAndOrderText[CurrentOrderType], false);
		SortOrderNameSprite.spriteName = string.Format(sortButtonSpriteNameFormat, (int)CurrentOrderType);
	}

	private Dictionary<eSortOrderType, string> GenerateOrderMenuList()
	{
		var activeSeries = LANRIVEX.Tables.Jewel.GetActiveJewelSeries();
		var orders = new Dictionary<eSortOrderType, string>();

		// 全ての宝飾品
		orders.Add(eSortOrderType.All, filterTextIdTable[eSortOrderType.All].ConvertString());

		// All appears in Enum.GetValues, but it has no key in orderTypeAndSeries, so it is skipped
		// here and is not added twice.
		foreach (eSortOrderType type in Enum.GetValues(typeof(eSortOrderType)))
		{
			if (orderTypeAndSeries.ContainsKey(type) && activeSeries.Contains(orderTypeAndSeries[type]))
			{
				orders.Add(type, filterTextIdTable[type].ConvertString());
			}
		}

		return orders;
	}

	/// <summary>
	/// 指定された勲章シリーズに表示上対応する並び替えオーダータイプを取得
	/// </summary>
	public eSortOrderType? SeriesToSortOrder(LANRIVEX.Tables.Jewel.eSeries series)
	{
		// Linear search; gives null for a series that no order type maps to.
		foreach (var pair in orderTypeAndSeries)
		{
			if (pair.Value == series) return pair.Key;
		}
		return null;
	}

	// This method has to be public because that value is reserved in unity editor
	public void PopupListOnChange()
	{
		// Invisible characters are stripped before comparing with the stored texts. If nothing
		// matches, FirstOrDefault returns a default pair whose Key is Amethyst, the zero value.
		var newValue = UIPopupList.current.value.DeleteInvisibleCharacter();
		var type = orderTypeAndOrderText.FirstOrDefault( order => newValue == order.Value );

		TriLogger.Log("New value is " + newValue + ", " + type);
		
		// The click sound plays only while the popup is open.
		if ( UIPopupList.isOpen )
		{
			SoundTriggerComponent.PlaySound( SoundTriggerComponent.eSoundType.SE_PUSH, eSOUNDPRIORITY.SYSTEM_SE );
		}

		SortOrderNameSprite.spriteName = string.Format(sortButtonSpriteNameFormat, (int)type.Key);
		SortList(type.Key);
	}

	public void RefreshList()
	{
		SortList(CurrentOrderType);
	}

	void OnChangeJewelFilter(eSortOrderType type)
	{
		CurrentOrderType = type;

		// The filtered list is always taken from the global jewel inventory, not from a list
		// passed by the caller.
		if(OnUpdateItemList != null)
		{
			OnUpdateItemList(FilteringList(G.JewelInventory.Inventory));
		}
	}

	public List<JewelInfo> FilteringList(List<JewelInfo> inventoryJewels)
	{
		IEnumerable<JewelInfo> filteredList = null;
		// Each series case keeps jewels whose Master.series equals a fixed integer. All, or any
		// other value, falls to default and keeps every jewel.
		switch (CurrentOrderType)
		{
			case eSortOrderType.Amethyst:
				filteredList = inventoryJewels.Where(jewel => (jewel.Master.series == 0));
				break;
			case eSortOrderType.Ruby:
				filteredList = inventoryJewels.Where(jewel => (jewel.Master.series == 1));
				break;
			case eSortOrderType.Diamond:
				filteredList = inventoryJewels.Where(jewel => (jewel.Master.series == 2));
				break;
			case eSortOrderType.Iolite:
				filteredList = inventoryJewels.Where(jewel => (jewel.Master.series == 3));
				break;
			case eSortOrderType.Emerald:
				filteredList = inventoryJewels.Where(jewel => (jewel.Master.series == 4));
				break;
			case eSortOrderType.Sapphire:
				filteredList = inventoryJewels.Where(jewel => (jewel.Master.series == 5));
				break;
			case eSortOrderType.Peridot:
				filteredList = inventoryJewels.Where(jewel => (jewel.Master.series == 6));
				break;
			case eSortOrderType.Garnet:
				filteredList = inventoryJewels.Where(jewel => (jewel.Master.series == 7));
				break;
			case eSortOrderType.Aquamarine:
				filteredList = inventoryJewels.Where(jewel => (jewel.Master.series == 8));
				break;
			case eSortOrderType.Jadeite:
				filteredList = inventoryJewels.Where(jewel => (jewel.Master.series == 9));
				break;
			case eSortOrderType.Topaz:
				filteredList = inventoryJewels.Where(jewel => (jewel.Master.series == 10));
				break;
			case eSortOrderType.Jet:
				filteredList = inventoryJewels.Where(jewel => (jewel.Master.series == 11));
				break;
			default:
				filteredList = inventoryJewels.AsEnumerable();
				break;
		}
		return SortDefault(filteredList);
	}

	public List<JewelInfo> SortDefault(IEnumerable<JewelInfo> jewels)
	{
		// Equipped jewels are dropped. LINQ OrderBy is stable and each call reorders the whole
		// sequence, so the last key, SortOrder(), is primary. Ties then fall back to socket
		// ascending, then rarity descending, then newest CreatedAt first.
		return jewels
			.Where(jewel => !jewel.IsEquip)
			.OrderByDescending(jewel => jewel.CreatedAt)
			.OrderByDescending(jewel => jewel.Master.rarity)
			.OrderBy(jewel => jewel.Master.socket)
			.OrderBy(jewel => jewel.Master.SortOrder())
            .ToList();
	}

	void SortList(eSortOrderType id)
	{
		CurrentOrderType = id;
		// CurrentOrderType is set again inside OnChangeJewelFilter. The list update happens before
		// OnChange listeners run.
		OnChangeJewelFilter(id);

		if(OnChange != null) OnChange(id);
	}
	public Action<eSortOrderType> OnChange;
}
