/*
 * Runs a panel for setting jewels into an item's sockets. It shows the item's sockets, a paged and
 * sorted grid of inventory jewels, and detail views for the picked jewel and for the jewel in its
 * matching socket. Widgets are found by child name in the setup pass, the follow-up step adds the
 * icon list, count display and sort button, and Initialize builds the icons a frame later. Open
 * picks the sort order, fills the list and plays the open tween. Most button presses play a sound
 * effect and pass the selection to On* callbacks, which are invoked without null checks, so the
 * owner must assign them.
 */
using UnityEngine;
using System;
using LANRIVEX.Tables;
using System.Collections;
using System.Collections.Generic;

public class JewelSetComponent : GameObjectListComponentBase
{
	public static string PrefabPath = "UI/Common/Component/pre_Pnl_GemSet";
	/// <summary>
	/// Adds the panel prefab through the UI manager, attaches a new instance of this component to
	/// the panel's object and returns it.
	/// </summary>
	public static JewelSetComponent AddPanel(UIManager uimanager)
	{
		ushort panelID = uimanager.addPanel(PrefabPath);
		return uimanager.getTransform(panelID).gameObject.AddComponent<JewelSetComponent>();
	}

	private enum eANIMATION
	{
		OPEN,
		CLOSE,
	}

	private JewelDetailComponent slotJewelDetail;
	private JewelDetailComponent inventoryJewelDetail;

	private JewelSortPopupListButtonComponent sortButton;
	private UISprite sortNameLabel;
	private UIButton jewelTypeInfoButton;
	private UIButton sellButton;
	private UIButton enhanceButton;
	private UIButton setButton;

	private JewelSocketViewComponent jewelSocketView;

	private UIGrid iconRootGrid;
	private RecyclableJewelIconListComponent itemListComponent;
	private ItemListPageComponent itemPage;
	private UIWidget itemAreaWidget;
	private UISwipeComponent bgSwipe;

	public System.Action<LANRIVEX.Tables.Jewel.eSeries> OnJewelTypeInfo = null;
	public System.Action<JewelInfo> OnSell = null;
	public System.Action<JewelInfo> OnPopupEnhance = null;
	public System.Action<JewelInfo> OnEquipment = null;
	public System.Action<int> OnTapJewelSlotToIndex = null;
	public System.Action OnChangeSortType = null;
	public System.Action OnChangePage = null;

	/// <summary>
	/// Filled from the tween0 and tween1 children; Open and Close index it directly, so both
	/// children must exist.
	/// </summary>
	private Dictionary<eANIMATION , Art_UIPlayTweens> anim = new Dictionary<eANIMATION , Art_UIPlayTweens>();

	/// <summary>
	/// Null means no jewel is picked; it decides whether the sell, enhance and set buttons are
	/// enabled, and it is what their callbacks receive.
	/// </summary>
	private JewelInfo currentInventoryJewelInfo;//着せ替えるジュエルを指定するための変数
	/// <summary>
	/// Index in filteredItemList of the first jewel on the current page; set by page buttons and
	/// pulled back in UpdatePageItems.
	/// </summary>
	private int ShowStartItemIndex = 0;

	private List<JewelInfo> filteredItemList;//フィルター及びソートした状態のリスト
	/// <summary>
	/// The list last handed in, kept before filtering and sorting.
	/// </summary>
	private List<JewelInfo> showedItemList;

	// 選択中のソケット位置を記録
	private int selectedSocketIndex = -1;

	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		base.SetupByGameObjectData (obj);

		switch (obj.name) {
		case "list0":
			slotJewelDetail = obj.obj.AddComponent<JewelDetailComponent> ();
			break;
		case "list1":
			inventoryJewelDetail = obj.obj.AddComponent<JewelDetailComponent> ();
			break;
		case "icon0":
			sortNameLabel = obj.obj.GetComponent<UISprite> ();
			break;
		case "button1":
			jewelTypeInfoButton = obj.GetComponent<UIButton> ();
			EventDelegate.Add (jewelTypeInfoButton.onClick, () => PushJewelInfo ());
			break;
		case "button2":
			sellButton = obj.GetComponent<UIButton> ();
			EventDelegate.Add (sellButton.onClick, () => PushSell ());
			break;
		case "button3":
			enhanceButton = obj.GetComponent<UIButton> ();
			EventDelegate.Add (enhanceButton.onClick, () => PushEnhance ());
			break;
		case "button4":
			setButton = obj.GetComponent<UIButton> ();
			EventDelegate.Add (setButton.onClick, () => PushEquipment ());
			break;
		case "grid":
			iconRootGrid = obj.GetComponent<UIGrid> ();
			// Existing children are removed so the grid holds only icons made by
			// GenerateIconObject.
			iconRootGrid.gameObject.DestroyAllChildren ();
			break;
		case "node0":
			jewelSocketView = JewelSocketViewComponent.InstantiateComponent(obj.obj);
			jewelSocketView.SetCoverButtonEnable(true , () => {PushSocketView();});
			break;
		case "node1":
			itemAreaWidget = obj.GetComponent<UIWidget> ();
			break;
		case "node2":
			obj.obj.DestroyAllChildren ();
			// The page control is instantiated fresh under node2 once its placeholder children are
			// cleared, and its page buttons report to OnPushPageButton.
			GameObject pagebase = GameObject.Instantiate (ItemListPageComponent.UIPrefab);
			pagebase.transform.SetParentAndReset (obj.obj.transform);
			itemPage = pagebase.AddComponent<ItemListPageComponent> ();
			itemPage.OnPushPageButton = OnPushPageButton;
			break;
		case "swipe":
			bgSwipe = obj.obj.AddComponent<UISwipeComponent> ();
			bgSwipe.Setup (UISwipeComponent.eMODE.HORIZONAL);
			break;
		case "tween0":
			anim.Add (eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens> ());
			anim [eANIMATION.OPEN].AttachTweenObserver ();
			break;
		case "tween1":
			anim.Add (eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens> ());
			anim [eANIMATION.CLOSE].AttachTweenObserver ();
			break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		base.InitializeAfterSetupGameObjectList ();

		// Relies on bgSwipe and itemPage from the setup pass and on the children text0, text1 and
		// button0 being present.
		itemListComponent = base.gameObject.AddComponent<RecyclableJewelIconListComponent>();

		JewelInventoryCountComponent countcomponent = base.gameObject.AddComponent<JewelInventoryCountComponent> ();
		
		countcomponent.Initialize
		(
			CurrentGameObjectList.FindByName("text0").GetComponent<UILabel>(),
			CurrentGameObjectList.FindByName("text1").GetComponent<UILabel>()
		);

		sortButton = CurrentGameObjectList.FindByName("button0").AddComponent<JewelSortPopupListButtonComponent> ();
		sortButton.Initialize
		(
			JewelSortPopupListButtonComponent.eSortOrderType.All, 
			sortNameLabel,
			sortButton.gameObject.GetComponent<UIPopupList>()
		);
		sortButton.OnChange = ChangeSortType;

		bgSwipe.OnSwipePrevious = itemPage.OnSwipePrevious;
		bgSwipe.OnSwipeNext = itemPage.OnSwipeNext;
	}

	public void Initialize(System.Action onComplete)
	{
		G.dataloadManager.StartCoroutine(WaitMakeIcon(onComplete));
	}

	private IEnumerator WaitMakeIcon(System.Action onComplete)
	{
		// Waits one frame before building the icons, so onComplete is handed on only after that
		// frame.
		yield return null;
		MakeIcon (onComplete);
	}

	private void MakeIcon(System.Action onComplete)
	{
		// Only as many icon objects as fit in the area widget are made; each page refill reuses
		// them through UpdateItemList.
		int createItemCount = RecyclableItemIconListComponent.CalcGridInItemCount (iconRootGrid , itemAreaWidget);
			
		itemListComponent.Setup (iconRootGrid.transform , GenerateIconObject , createItemCount , onComplete);
		iconRootGrid.transform.localPosition = RecyclableItemIconListComponent.CalcGridCenterPositionForVertical (iconRootGrid , itemAreaWidget);
	}

	private RecyclableJewelIconComponent GenerateIconObject()
	{
		var icon = RecyclableJewelIconComponent.GenerateIcon ();
		// The name follows the list's current icon count, e.g. a count of 7 gives "ItemIcon_007".
		icon.gameObject.name = "ItemIcon_" + itemListComponent.IconList.Count.ToString ("000");

		// Swipes on an icon turn pages the same way as swipes on the background.
		icon.OnSwipePrevious = itemPage.OnSwipePrevious;
		icon.OnSwipeNext = itemPage.OnSwipeNext;
		icon.OnIconClick = PushInventoryIcon;
		icon.SetEnableCursor (true);

		return icon;
	}

	public void Open(ItemInfo iteminfo , LANRIVEX.Tables.Jewel.eSeries initialSeries , List<JewelInfo> showedItemList)
	{
		// The socket view is refreshed first; filling the list then clears any selection and
		// resets the buttons before the open tween plays.
		gameObject.SetActive (true);
		itemPage.Setup ();
		UpdateBaseItem (iteminfo);
		UpdateButtonEnable ();
		InitializeItemList (initialSeries , showedItemList);
		anim [eANIMATION.OPEN].Play ();
	}

	void InitializeItemList(LANRIVEX.Tables.Jewel.eSeries initialSeries , List<JewelInfo> showedItemList)
	{
		// A series that some sort order maps to selects that order, and any other series falls
		// back to All. The info button is shown only for orders other than All.
		if (sortButton.OrderTypeAndSeries.ContainsValue (initialSeries)) {
			sortButton.SetOrderType (sortButton.SeriesToSortOrder (initialSeries).Value);
		} else {
			sortButton.SetOrderType (JewelSortPopupListButtonComponent.eSortOrderType.All);
		}
		jewelTypeInfoButton.gameObject.SetActive (sortButton.CurrentOrderType != JewelSortPopupListButtonComponent.eSortOrderType.All);
		UpdateItemList (showedItemList);
	}

	public void Close(System.Action onTweenEnd = null)
	{
		// The callback given to Play runs onTweenEnd, if one was given, and then deactivates the
		// panel.
		anim [eANIMATION.CLOSE].Play (() => {
			if (onTweenEnd != null)
				onTweenEnd();
			gameObject.SetActive(false);
		});
	}

	public void UpdateItemList(List<JewelInfo> list)
	{
		showedItemList = list;
		
		// Refiltering also drops the selection, because UpdatePageItems clears it.
		filteredItemList = sortButton.FilteringList (showedItemList);
		UpdatePageItems ();
	}

	public void ResetJewelDetail()
	{
		PushInventoryIcon (null);
	}

	public void UpdateBaseItem(ItemInfo baseItem)
	{
		jewelSocketView.UpdateSocketView (baseItem);
		// -1 means no socket has been chosen yet. Otherwise the slot detail is reloaded from the
		// socket view, whose indices are one less than the stored socket number (socket 1 is index
		// 0).
		if (selectedSocketIndex != -1) {
			slotJewelDetail.SetData(jewelSocketView.GetSocketJewelInfo(selectedSocketIndex-1));
		}
	}

	public void UpdateIcon(JewelInfo after)
	{
		// The updated jewel replaces its entry, matched by Id, so the next page refill shows the
		// new data. A jewel not in the filtered list is only updated on its icon, and either way
		// it becomes the selection.
		int index = filteredItemList.FindIndex (info => info.Id == after.Id);
		if (index != -1) {
			filteredItemList [index] = after;
		}

		itemListComponent.UpdateIcon (after);
		PushInventoryIcon (after);
	}

	private void PushInventoryIcon(JewelInfo jewel)
	{
		currentInventoryJewelInfo = jewel;
		// With null, the inventory detail is hidden and the grid cursor cleared.
		// selectedSocketIndex keeps its last value, so UpdateBaseItem still refreshes that slot's
		// detail.
		inventoryJewelDetail.gameObject.SetActive (currentInventoryJewelInfo != null);
		inventoryJewelDetail.SetData(currentInventoryJewelInfo);

		if (currentInventoryJewelInfo != null) {
			// The jewel's socket number chooses the socket to mark and the equipped jewel to show
			// beside it, e.g. socket 2 marks index 1.
			jewelSocketView.SetSocketMark (currentInventoryJewelInfo.Master.socket - 1);
			selectedSocketIndex = currentInventoryJewelInfo.Master.socket;

			var socketjewelinfo = jewelSocketView.GetSocketJewelInfo(selectedSocketIndex - 1);
			slotJewelDetail.SetData(socketjewelinfo);
		} else {
			itemListComponent.ClearCursor ();
		}

		UpdateButtonEnable ();
	}

	private void UpdateButtonEnable()
	{
		sellButton.isEnabled = currentInventoryJewelInfo != null;
		enhanceButton.isEnabled = currentInventoryJewelInfo != null;
		setButton.isEnabled = currentInventoryJewelInfo != null;
	}

	private void ChangeSortType(JewelSortPopupListButtonComponent.eSortOrderType type)
	{
		jewelTypeInfoButton.gameObject.SetActive (sortButton.CurrentOrderType != JewelSortPopupListButtonComponent.eSortOrderType.All);
		OnChangeSortType ();
	}

	private void UpdatePageItems()
	{
		itemPage.UpdateMaxPage(filteredItemList.Count , itemListComponent.ViewedItemCount);
		// If the active page after UpdateMaxPage begins before ShowStartItemIndex, the start is
		// pulled back to that page: with 12 per page, a start of 36 and active page 1, it becomes
		// 12.
		if( itemPage.ActivePage * itemListComponent.ViewedItemCount < ShowStartItemIndex)
		{
			ShowStartItemIndex = itemPage.ActivePage * itemListComponent.ViewedItemCount;
		}
		
		List<JewelInfo> updateitems = new List<JewelInfo>(itemListComponent.ViewedItemCount);

		int start_index = ShowStartItemIndex;
		// Skips the first ShowStartItemIndex entries, then takes at most one page: 30 entries from
		// start 24 at 12 per page gives entries 24 to 29, six icons.
		for(int i = 0 ; i < filteredItemList.Count && updateitems.Count < itemListComponent.ViewedItemCount ; i++)
		{
			var iteminfo = filteredItemList[i];

			if(start_index != 0)
			{
				start_index--;
				continue;
			}

			updateitems.Add(iteminfo);
		}

		itemListComponent.UpdateItemList (updateitems);
		// Every page refill drops the selection.
		PushInventoryIcon (null);
		iconRootGrid.Reposition ();
	}

	private void PushJewelInfo()
	{
		// Only sort orders mapped to a series open the type info; other orders return without a
		// sound.
		if (sortButton.OrderTypeAndSeries.ContainsKey (sortButton.CurrentOrderType) == false)
			return;

		G.audioManager.PlaySE(1002 , eSOUNDPRIORITY.SYSTEM_SE);

		OnJewelTypeInfo (sortButton.OrderTypeAndSeries [sortButton.CurrentOrderType]);
	}

	private void PushSell()
	{
		G.audioManager.PlaySE(1002 , eSOUNDPRIORITY.SYSTEM_SE);
		OnSell (currentInventoryJewelInfo);
	}

	private void PushEnhance()
	{
		G.audioManager.PlaySE(1002 , eSOUNDPRIORITY.SYSTEM_SE);
		OnPopupEnhance (currentInventoryJewelInfo);
	}

	private void PushEquipment()
	{
		G.audioManager.PlaySE(1002 , eSOUNDPRIORITY.SYSTEM_SE);
		OnEquipment (currentInventoryJewelInfo);
	}

	private void OnPushPageButton(int index)
	{
		// The page index becomes the first item index, e.g. page 2 at 12 per page starts at 24;
		// the owner is then notified through OnChangePage.
		ShowStartItemIndex = index * itemListComponent.ViewedItemCount;
		OnChangePage ();
	}

	private void PushSocketView()
	{
		OnTapJewelSlotToIndex (jewelSocketView.GetActiveSocketIndex ());
	}
}
