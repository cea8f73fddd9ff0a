/*
 * Shows the player's jewels as a paged, filterable grid of recyclable icons. It keeps selection
 * marks, button states, the jewel count and the total sell price in step with a selection list
 * that the caller holds. SetupByGameObjectData picks up layout children by name, then
 * InitializeAfterSetupGameObjectList wires the sort popup and swipe, and Initialize builds the
 * icons one frame later before hiding the panel. Open resets the filter and shows the given list,
 * and each refresh runs filtering, then paging, then the count labels. Button clicks, page changes
 * and filter changes are reported back through the public Action fields, which the owner must
 * assign before they fire.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Pnl_GemListComponent : GameObjectListComponentBase
{
	public enum eAnimationType
	{
		Open,
		Close,
	}

	/// <summary>
	/// Filled from the "tween0" and "tween1" children; Open and Close index it directly, so both
	/// tweens must exist in the prefab.
	/// </summary>
	private Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	private RecyclableJewelIconListComponent jewelIconList;

	private UIButton SellSelectJewelsButton;
	private UIButton UnSelectAllButton;

	private UILabel currentJewelCount;
	private UILabel limitJewelCount;

	private JewelSortPopupListButtonComponent sortButton;

	private UIGrid iconRootGrid;
	private ItemListPageComponent itemPage;
	private UIWidget itemAreaWidget;

	private ConsumeGoldComponent goldConsumeUI;

	private UISwipeComponent bgSwipe;

	private GameObject iconPrefab;

	private Action<JewelInfo> OnSelectJewelIcon;

	/// <summary>
	/// Index into filteredItemList of the first jewel on the current page: the page button index
	/// times icons per page, e.g. page 2 with 15 icons per page gives 30.
	/// </summary>
	private int ShowStartItemIndex = 0;

	/// <summary>
	/// showedItemList is the full list handed to UpdateUI; filteredItemList is that list after the
	/// sort popup's filter and is the list paging reads.
	/// </summary>
	private List<JewelInfo> filteredItemList;
    private List<JewelInfo> showedItemList;

    private List<JewelInfo> selectedItems;
    /// <summary>
    /// One pooled mark per allowed sale slot, numbered from 1 upward and reparented onto icons to
    /// show selection order.
    /// </summary>
    private List<CheckMarkIconComponent> selectedItemMarks = new List<CheckMarkIconComponent>();

    public Action OnUnSelectedAll;
    public Action OnSellConfirm;
    public Action OnPageChange;
    public Action OnChangeFilter;

    public static string PrefabPath = "UI/Common/Component/pre_Pnl_GemList";

    public static Pnl_GemListComponent AddPanel(UIManager uimanager )
    {
        ushort panelid = uimanager.addPanel(PrefabPath);
        return uimanager.getTransform(panelid).gameObject.AddComponent<Pnl_GemListComponent>();
    }

    /// <summary>
    /// The "node1" and "node2" placeholders have their children destroyed and are refilled with the
    /// page and gold prefabs, so whatever the layout put there is replaced.
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "text0":
                currentJewelCount = obj.GetComponent<UILabel>();
                break;

            case "text1":
                limitJewelCount = obj.GetComponent<UILabel>();
                break;

            case "button1":
                UnSelectAllButton = obj.GetComponent<UIButton>();
                EventDelegate.Add(UnSelectAllButton.onClick, () => {
                    G.audioManager.PlaySE((ushort)1002, eSOUNDPRIORITY.SYSTEM_SE);
                    OnUnSelectedAll();
                });
                break;

            case "button2":
                SellSelectJewelsButton = obj.GetComponent<UIButton>();
                EventDelegate.Add(SellSelectJewelsButton.onClick, () => {
                    G.audioManager.PlaySE((ushort)1002, eSOUNDPRIORITY.SYSTEM_SE);
                    OnSellConfirm();
                });
                break;

            case "grid":
                iconRootGrid = obj.GetComponent<UIGrid>();
                break;

            case "tween0":
                animations.Add(eAnimationType.Open, obj.GetComponent<Art_UIPlayTweens>());
                animations[eAnimationType.Open].AttachTweenObserver();
                break;

            case "tween1":
                animations.Add(eAnimationType.Close, obj.GetComponent<Art_UIPlayTweens>());
                animations[eAnimationType.Close].AttachTweenObserver();
                break;

            case "node0":
                itemAreaWidget = obj.GetComponent<UIWidget>();
                break;

            case "node1":
                obj.obj.DestroyAllChildren();

                var itemPageObj = GameObject.Instantiate(ItemListPageComponent.UIPrefab);
                itemPageObj.transform.SetParentAndReset(obj.obj.transform);

                itemPage = itemPageObj.AddComponent<ItemListPageComponent>();
                // Page button presses come back to OnPushPageButton, which moves the start index
                // and redraws.
                itemPage.OnPushPageButton = OnPushPageButton;
                break;

            case "node2":
                obj.obj.DestroyAllChildren();

                var cnsmge = GameObject.Instantiate(ConsumeGoldComponent.UIPrefab);
                cnsmge.transform.SetParentAndReset(obj.obj.transform);

                goldConsumeUI = cnsmge.AddComponent<ConsumeGoldComponent>();
                break;

            case "swipe":
                bgSwipe = obj.obj.AddComponent<UISwipeComponent>();
                bgSwipe.Setup(UISwipeComponent.eMODE.HORIZONAL);
                break;
        }
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        base.InitializeAfterSetupGameObjectList();

        // The recyclable list is added here but holds no icons until MakeIcon calls Setup.
        jewelIconList = gameObject.AddComponent<RecyclableJewelIconListComponent>();

        // 選択したアイテムマーク作成
        MakeSelectedItemMarks();

        var currentOL = GetComponent<Art_GameObjectList>();
        sortButton = gameObject.AddComponent<JewelSortPopupListButtonComponent>();
        sortButton.Initialize(
            JewelSortPopupListButtonComponent.eSortOrderType.All,
            currentOL.FindByName("icon0").GetComponent<UISprite>(),
            currentOL.FindByName("button0").GetComponent<UIPopupList>(),
            null
        );
        sortButton.OnChange = ChangeFilter;

        // Background swipes drive the same page component as the icons' own swipes, so itemPage
        // must already have been created from "node1".
        bgSwipe.OnSwipePrevious = itemPage.OnSwipePrevious;
        bgSwipe.OnSwipeNext = itemPage.OnSwipeNext;
    }

	// 売却品マーク作成
	private void MakeSelectedItemMarks()
    {
        // Creates Constants.JEWEL_SELL_MAXIMUM marks under the panel root, each labelled i + 1 and
        // hidden until SetCheckMark places it.
        var iconMarkPrefab = CheckMarkIconComponent.CheckMarkPrefab;
        for (int i = 0; i < Constants.JEWEL_SELL_MAXIMUM; i++)
        {
            var markIconObj = GameObject.Instantiate(iconMarkPrefab);
            markIconObj.transform.SetParentAndReset(gameObject.transform);

            var icon = markIconObj.GetComponent<CheckMarkIconComponent>();
            selectedItemMarks.Add(icon);

            icon.SetData(i + 1, this.gameObject);
            markIconObj.SetActive(false);
        }
        
    }
	/// <summary>
	/// Only stores the icon click callback and schedules MakeIcon; onComplete is handed on to the
	/// icon list's Setup.
	/// </summary>
	public void Initialize( Action<JewelInfo> onSelectJewelIcon, Action onComplete)
    {
        OnSelectJewelIcon = onSelectJewelIcon;

        G.dataloadManager.StartCoroutine(WaitMakeIcon( onComplete));
    }

    IEnumerator WaitMakeIcon(Action onComplete)
    {
        // Icon building waits one frame, and the coroutine runs on G.dataloadManager rather than
        // on this component.
        yield return null;
        MakeIcon(onComplete);
    }

    private void MakeIcon(Action onComplete)
    {
        // The number of icons that fit in the item area widget is passed to Setup as the icon
        // count.
        var _itemInGrid = RecyclableItemIconListComponent.CalcGridInItemCount(iconRootGrid, itemAreaWidget);

        this.jewelIconList.Setup(this.iconRootGrid.transform, GenerateIconObject, _itemInGrid, onComplete);
        iconRootGrid.transform.localPosition = RecyclableItemIconListComponent.CalcGridCenterPositionForVertical(iconRootGrid, itemAreaWidget);

        // The panel stays hidden until Open activates it.
        gameObject.SetActive(false);
    }

	private void OnPushPageButton(int index)
	{
        ShowStartItemIndex = index * jewelIconList.ViewedItemCount;
		UpdatePageItems ();
	}

	public void Open( List<JewelInfo> jewels)
	{
		gameObject.SetActive(true);

		// The filter is reset to All before UpdateUI so that the first list shown uses that order
		// type.
		sortButton.SetOrderType(JewelSortPopupListButtonComponent.eSortOrderType.All);

		itemPage.Setup();
		UpdateUI(jewels);

		animations[eAnimationType.Open].Play();
	}

	private void ChangeFilter(JewelSortPopupListButtonComponent.eSortOrderType type)
	{
        // The listener is notified before the pager is reset and the list is re-filtered;
        // ShowStartItemIndex is left unchanged here and only clamped in UpdatePageItems.
        OnChangeFilter();
		itemPage.Setup();
        RefrehUI();
    }


    private RecyclableJewelIconComponent GenerateIconObject()
    {
        var icon = RecyclableJewelIconComponent.GenerateIcon();
        // The name comes from how many icons the list holds when this runs, e.g. with 12 existing
        // icons the name is "ItemIcon_012".
        icon.gameObject.name = "ItemIcon_" + jewelIconList.IconList.Count.ToString("000");

        icon.OnSwipePrevious = itemPage.OnSwipePrevious;
        icon.OnSwipeNext = itemPage.OnSwipeNext;
        icon.OnIconClick = OnSelectJewelIcon;
        icon.SetEnableCursor(false);
        return icon;
    }

	public void UpdateUI(List<JewelInfo> jewels)
    {
        showedItemList = jewels;
        RefrehUI();
    }

    private void RefrehUI()
    {
        filteredItemList = sortButton.FilteringList(showedItemList);

        UpdatePageItems();

        // Counts only unequipped jewels in the unfiltered list, e.g. 5 jewels with 2 equipped
        // shows "3".
        currentJewelCount.text = showedItemList.Where(jewel => !jewel.IsEquip).Count().ToString();

        limitJewelCount.text = G.JewelInventory.InventoryMaxCount().ToString();

        iconRootGrid.Reposition();
    }

	public void RefreshJewelSelectedStatus(List<JewelInfo> selectedSellJewels)
	{
        UpdateSelectedJewels(selectedSellJewels);

		// Both buttons are usable only while at least one jewel is selected.
		this.UnSelectAllButton.isEnabled = selectedSellJewels.Count > 0;
		this.SellSelectJewelsButton.isEnabled = selectedSellJewels.Count > 0;

		// At the limit, only icons showing selected jewels stay enabled, so no further jewel can
		// be picked; below the limit every icon is enabled again.
		if( selectedSellJewels.Count >= Constants.JEWEL_SELL_MAXIMUM )
		{
            DisableUnSelectedIcons(selectedSellJewels);
		}
		else
		{
            EnableAllJewelIcon();
		}
	}

    private void UpdateSelectedJewels(List<JewelInfo> jewels)
    {
        selectedItems = jewels;
        SetCheckMark(selectedItems);
        UpdateGold(selectedItems);
    }

    private void DisableUnSelectedIcons(List<JewelInfo> selectedJewels)
    {
        foreach (var icon in jewelIconList.IconList)
        {
            // An icon is passed true exactly when its jewel's Id appears in the selection.
            icon.SetEnableIcon(selectedJewels.Any(jewel => jewel.Id == icon.CurrentInfo.Id));
        }
    }

    private void EnableAllJewelIcon()
    {
        foreach (var icon in jewelIconList.IconList)
        {
            icon.SetEnableIcon(true);
        }
    }

    private void UpdatePageItems()
	{
		// The page count is set from the filtered count first; if the active page now starts
		// before ShowStartItemIndex, the index is pulled back to it, e.g. start 40 with 20 per
		// page and active page 1 becomes 20.
		itemPage.UpdateMaxPage (filteredItemList.Count, jewelIconList.ViewedItemCount);
		if (itemPage.ActivePage * jewelIconList.ViewedItemCount <  ShowStartItemIndex) {
			ShowStartItemIndex =  itemPage.ActivePage * jewelIconList.ViewedItemCount;
		}

		List<JewelInfo> pageItems = new List<JewelInfo> (jewelIconList.ViewedItemCount);

		// Skips the first ShowStartItemIndex filtered jewels, then takes up to ViewedItemCount,
		// e.g. 30 jewels, start 20 and 20 per page give jewels 20 to 29.
		var skipCount = ShowStartItemIndex;
		for (int i = 0; i < filteredItemList.Count && pageItems.Count < jewelIconList.ViewedItemCount; i++)
		{
			var item = filteredItemList[i];
			if (skipCount != 0) {
				skipCount--;
				continue;
			}
			pageItems.Add (item);
		}

		jewelIconList.UpdateItemList (pageItems);
        iconRootGrid.Reposition();

        // Fires after every redraw, including filter changes and UpdateUI, not only after page
        // buttons.
        OnPageChange();
    }

    private void UpdateGold(List<JewelInfo> jewels)
    {
        uint totalSellPrice = 0;
        // Sums SellPrice over the selection as a uint for the gold display; an empty selection
        // shows 0.
        jewels.ForEach(jewel => totalSellPrice += jewel.SellPrice());
        goldConsumeUI.SetSellingPrice(totalSellPrice);
    }

    public void Close()
    {
        // The panel is deactivated only once the close tween reports completion.
        animations[eAnimationType.Close].Play(() => gameObject.SetActive(false));
    }

    private void SetCheckMark(List<JewelInfo> selectedJewels)
    {
        // Every mark is first returned to the panel root and hidden, so recycled icons never keep
        // a stale mark.
        ClearCheckMark();

        if(selectedJewels != null && selectedJewels.Count > 0)
        {
            for( int i = 0; i < selectedJewels.Count; i++)
            {
                var targetIcon = jewelIconList.IconList.Find(
                    (RecyclableJewelIconComponent icon) => icon.CurrentInfo.Id == selectedJewels[i].Id 
                );
                if(targetIcon != null)
                {
                    // Mark i, labelled i + 1, goes on the icon showing the i-th selected jewel;
                    // selected jewels that are not on the current page get no mark.
                    selectedItemMarks[i].transform.SetParentAndReset(targetIcon.transform);
                    selectedItemMarks[i].gameObject.SetActive(true);
                }
                
            }
        }

    }

    private void ClearCheckMark()
    {
       
        selectedItemMarks.ForEach(
            (CheckMarkIconComponent icon) => {
                icon.transform.SetParentAndReset(transform);
                icon.gameObject.SetActive(false);
            }

        );
    }
}
