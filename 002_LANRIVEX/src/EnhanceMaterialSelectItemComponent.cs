/*
 * Shows the inventory as a paged, filtered and sorted grid for picking the materials that will
 * enhance a base item, together with the base item's level and exp preview and the gold price.
 * SetupByGameObjectData wires up the named child objects first. InitializeAfterSetupGameObjectList
 * then builds the sort button, the markers and the swipe links. Setup builds the recyclable icons,
 * and only after that can Open(baseItemId, materialIds) fill a page. Taps and buttons only send
 * ItemEnhance commands to the task scheduler; the marks shown follow whatever id list is last
 * passed to Open, UpdateUI or UpdateMaterials. The tab, the sort order and ShowStartItemIndex stay
 * in fields across opens.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using UnityEngine;

public class EnhanceMaterialSelectItemComponent : GameObjectListComponentBase, IItemEnhanceStatePanelComponent
{
    private UIExpInformation expInfo;

    private UIButton autoRecommendMaterialButton;
    private UIButton cancelSelectedMaterialAllButton;
    private UIButton DoneButton;
    private GameObject goldConsumeObject;
    private ConsumeGoldComponent goldConsumeUI;
    private UIGrid iconRootGrid;
    private ItemListPageComponent itemPage;
    private UIWidget itemAreaWidget;
    private UILabel nowCountLabel;
    private UILabel maxCountLabel;
    private UITabControl tabControl;
    private RecyclableItemIconListComponent itemListComponent;
    private ItemInventorySortButton sortButton;

    private UISwipeComponent bgSwipe;

    private enum eANIMATION
    {
        OPEN,
        CLOSE
    }

    /// <summary>
    /// Filled by the "tween0" and "tween1" entries; Open and Close index it directly, so both
    /// entries must have been set up.
    /// </summary>
    private readonly Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

    private eCLASS activeTabCode = eCLASS.ALL;
    private ItemInventorySortButton.eItemSortOrderType activeSortType = ItemInventorySortButton.eItemSortOrderType.RecommendPriority;

    private ulong currentBaseItemId = 0;
    private ItemInfo currentBaseItemInfo = null;
    private List<ItemInfo> displayAllItemList = null;
    private List<ItemInfo> filteredItemList = null;
    /// <summary>
    /// Index in filteredItemList of the first item on the current page; with 20 icons per page,
    /// page 2 starts at 40.
    /// </summary>
    private int ShowStartItemIndex = 0;

    /// <summary>
    /// Held by reference, not copied; the position of an id in this list picks the marker that
    /// shows it, so the first id gets the mark numbered 1.
    /// </summary>
    private List<ulong> selectedMaterialIds = null;
    /// <summary>
    /// One marker per allowed material, so selectedMaterialIds may hold at most this many ids.
    /// </summary>
    private readonly List<UIMaterialMarker> selectedItemMarks = new List<UIMaterialMarker>();

    public static string PrefabPath
    {
        get
        {
            return "UI/Common/Component/pre_Pnl_PowerUpMix_materialList";
        }
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        // Each case stores a reference or builds a sub-component from a named entry of the
        // prefab's object list; names that match no case are ignored.
        switch (obj.name)
        {
            case "list0":
                expInfo = new UIExpInformation(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "node0":
                {
                    var g = Object.Instantiate(ConsumeGoldComponent.UIPrefab);
                    g.transform.SetParentAndReset(obj.obj.transform);
                    goldConsumeUI = g.AddComponent<ConsumeGoldComponent>();
                }
                break;
            case "button0":
                autoRecommendMaterialButton = obj.GetComponent<UIButton>();
                EventDelegate.Add(autoRecommendMaterialButton.onClick, OnSelectAutoRecommendMaterialButton);
                break;
            case "button1":
                cancelSelectedMaterialAllButton = obj.GetComponent<UIButton>();
                EventDelegate.Add(cancelSelectedMaterialAllButton.onClick, OnCancelAll);
                break;
            case "button2":
                DoneButton = obj.GetComponent<UIButton>();
                EventDelegate.Add(DoneButton.onClick, OnSelectionDone);
                break;
            case "tween0":
                anim.Add(eANIMATION.OPEN, obj.GetComponent<Art_UIPlayTweens>());
                anim[eANIMATION.OPEN].AttachTweenObserver();
                break;
            case "tween1":
                anim.Add(eANIMATION.CLOSE, obj.GetComponent<Art_UIPlayTweens>());
                anim[eANIMATION.CLOSE].AttachTweenObserver();
                break;
            case "node1":
                // Placeholder children are removed so that only the instantiated page component
                // stays under this node.
                obj.obj.DestroyAllChildren();
                {
                    var g = Object.Instantiate(ItemListPageComponent.UIPrefab);
                    g.transform.SetParentAndReset(obj.obj.transform);
                    itemPage = g.AddComponent<ItemListPageComponent>();

                    itemPage.OnPushPageButton = OnPushPageButton;
                }
                break;
            case "grid":
                iconRootGrid = obj.obj.GetComponent<UIGrid>();
                // Placeholder icons are removed, and hideInactive makes the grid skip icons that
                // are switched off when it repositions.
                iconRootGrid.gameObject.DestroyAllChildren();
                iconRootGrid.hideInactive = true;
                break;
            case "node2":
                itemAreaWidget = obj.obj.GetComponent<UIWidget>();
                break;
            case "text0":
                nowCountLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text1":
                maxCountLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "list1":
                tabControl = new UITabControl();
                Art_GameObjectList tabListObject = obj.obj.GetComponent<Art_GameObjectList>();
                // The tab list holds four buttons, named "button0" to "button3", and the callback
                // receives a tab index that onSwitchTab turns into a class code.
                for (int tabIndex = 0; tabIndex < 4; tabIndex++)
                {
                    tabControl.AddTab(tabListObject.FindByName("button" + tabIndex.ToString()), onSwitchTab);
                }
                break;
            case "swipe":
                bgSwipe = obj.obj.AddComponent<UISwipeComponent>();
                bgSwipe.Setup(UISwipeComponent.eMODE.HORIZONAL);
                break;
        }
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        // Runs after SetupByGameObjectData, so itemPage and bgSwipe from the "node1" and "swipe"
        // entries must exist by now.
        itemListComponent = gameObject.AddComponent<RecyclableItemIconListComponent>();

        GameObject buttonObject = CurrentGameObjectList.FindByName("button3");
        sortButton = buttonObject.GetComponent<ItemInventorySortButton>();
        // A sort button component already on the prefab is reused; one is added only when it is
        // missing.
        if(sortButton == null)
        {
            sortButton = buttonObject.gameObject.AddComponent<ItemInventorySortButton>();
        }
        sortButton.Initialize(null, CurrentGameObjectList.FindByName("icon0").GetComponent<UISprite>(), OnSort);
        MakeSelectedItemMarks();
        bgSwipe.OnSwipePrevious = itemPage.OnSwipePrevious;
        bgSwipe.OnSwipeNext = itemPage.OnSwipeNext;
    }

    private void MakeSelectedItemMarks()
    {
        GameObject prefab = CheckMarkIconComponent.CheckMarkPrefab;
        // Each marker is numbered i + 1, parked hidden under this panel, and moved onto an icon
        // later by UIMaterialMarker.AttachItem.
        for(int i = 0; i < Constants.ENHANCEMENT_MATERIAL_AMOUNT_MAXIMUM; ++i)
        {
            GameObject goMarker = Instantiate(prefab);
            selectedItemMarks.Add(new UIMaterialMarker(goMarker, transform));
            CheckMarkIconComponent checkMark = goMarker.GetComponent<CheckMarkIconComponent>();
            checkMark.SetData(i + 1, gameObject);
            goMarker.SetActive(false);
        }
    }

    public void Setup(System.Action onComplete)
    {
        // The coroutine runs on the data-load manager, not on this object, so MakeIcon
        // deactivating this panel does not stop it.
        G.dataloadManager.StartCoroutine(WaitMakeIcon(onComplete));
    }

    IEnumerator WaitMakeIcon(System.Action onComplete)
    {
        // Waits one frame before the grid area is measured and the icons are built.
        yield return null;
        MakeIcon(onComplete);
    }

    private void MakeIcon(System.Action onComplete)
    {
        // The number of icons is worked out from how many fit in the widget's area, and that
        // number also sets the page size used by the paging code.
        int listCount = RecyclableItemIconListComponent.CalcGridInItemCount(iconRootGrid, itemAreaWidget);
        itemListComponent.Setup(iconRootGrid.transform, GenerateIconObject, listCount, onComplete);
        iconRootGrid.transform.localPosition = RecyclableItemIconListComponent.CalcGridCenterPositionForVertical(
            iconRootGrid, itemAreaWidget);
        // The panel stays hidden after building until Open activates it.
        gameObject.SetActive(false);
    }

    private static GameObject TwinkleSkillLevelupPrefab
    {
        get
        {
            return Resources.Load("UI/Common/Component/pre_Grp_IconTwinkleSkillUp") as GameObject;
        }
    }

    private GameObject twinklePrefab;

    private RecyclableItemIconComponent GenerateIconObject()
    {
        // The prefab is loaded once and cached for every icon built later.
        if (twinklePrefab == null)
        {
            twinklePrefab = TwinkleSkillLevelupPrefab;
        }

        EnhanceMaterialSelectItemIconComponent icon = EnhanceMaterialSelectItemIconComponent.GenerateIcon(twinklePrefab);
        // Icons are named by the current list count with three digits, for example "ItemIcon_007".
        icon.gameObject.name = "ItemIcon_" + itemListComponent.IconList.Count.ToString("000");
        icon.OnSwipePrevious = itemPage.OnSwipePrevious;
        icon.OnSwipeNext = itemPage.OnSwipeNext;
        return icon;
    }

    public void Open(System.Action onTweenEnd)
    {
        // Every Open must be matched by a Close, which removes this handler again; two Opens in a
        // row would add it twice.
        G.ItemInventory.OnReplace += ReplaceInventoryItem;

        itemListComponent.OnPreOpen();
        gameObject.SetActive(true);
        anim[eANIMATION.OPEN].Play(onTweenEnd);
        // The grid is laid out again after activation so that icons hidden by hideInactive leave
        // no gaps.
        Reposition();
    }

    public void Close(System.Action onTweenEnd)
    {
        G.ItemInventory.OnReplace -= ReplaceInventoryItem;

        anim[eANIMATION.CLOSE].Play(() =>
        {
            gameObject.SetActive(false);
            if (onTweenEnd != null)
            {
                onTweenEnd();
            }
        });
    }

    private void ReplaceInventoryItem(ItemInfo info)
    {
        // An inventory item that changes while the panel is open only has its icon redrawn; the
        // filter and sort are not run again.
        itemListComponent.RefreshItemIcon(info);
    }

    public void OnRelease()
    {
        itemListComponent.OnRelease();
    }

    public void Open(ulong baseItemId, List<ulong> materialIds)
    {
        selectedMaterialIds = materialIds;
        currentBaseItemId = baseItemId;
        // Find returns null when the id is not in the inventory, and the later calls then work
        // with a null base item.
        currentBaseItemInfo = G.ItemInventory.Inventory.Find((ItemInfo item) => { return item.Id == baseItemId; });

        // The tab remembered from the last time the panel was used is selected again.
        tabControl.SetDefaultTab(ItemEnhanceTaskView.ClassCodeToTabIndex(activeTabCode));

        // A snapshot of the inventory; filtering and sorting work on it and never on the inventory
        // list itself.
        displayAllItemList = new List<ItemInfo>(G.ItemInventory.Inventory);
        UpdateFilteredItemList();
        UpdatePageItems();
        UpdateUI(baseItemId, materialIds);

        Open(null);
    }

    public void Close()
    {
        Close(null);
    }

    private void UpdateFilteredItemList()
    {
        // If the active page lies past the start index, the start index is pulled back to the
        // first item of that page.
        itemPage.CheckAndAdjustMaxPage();

        if (itemPage.ActivePage * itemListComponent.ViewedItemCount < ShowStartItemIndex)
        {
            ShowStartItemIndex = itemPage.ActivePage * itemListComponent.ViewedItemCount;
        }

        filteredItemList = new List<ItemInfo>();
        displayAllItemList.ForEach(info =>
        {
            // The base item is compared by reference and left out, so it can never be picked as
            // its own material.
            if (info == currentBaseItemInfo)
            {
                return;
            }

            if (activeTabCode == eCLASS.ALL || info.Master.GetClassCode() == activeTabCode)
            {
                filteredItemList.Add(info);
            }
        });

        SortItemInfo(filteredItemList, activeSortType, currentBaseItemInfo);
        // The page count is recalculated from the size of the filtered list, for example 45 items
        // at 20 per page gives three pages.
        itemPage.UpdateMaxPage(filteredItemList.Count, itemListComponent.ViewedItemCount);
    }

    private void UpdatePageItems()
    {
        // Same clamp as in UpdateFilteredItemList, so a page change that leaves the start index
        // too high is corrected before slicing.
        if(itemPage.ActivePage * itemListComponent.ViewedItemCount < ShowStartItemIndex)
        {
            ShowStartItemIndex = itemPage.ActivePage * itemListComponent.ViewedItemCount;
        }

        var ViewedItems = new List<ItemInfo>(itemListComponent.ViewedItemCount);

        int startItemIndex = ShowStartItemIndex;
        // Skips ShowStartItemIndex items and then takes up to ViewedItemCount; with a start of 40
        // and 20 icons, items 40 to 59 are shown, or fewer on the last page.
        for (int i = 0; i < filteredItemList.Count && ViewedItems.Count < itemListComponent.ViewedItemCount; i++)
        {
            var item = filteredItemList[i];
            if (startItemIndex != 0)
            {
                startItemIndex--;
                continue;
            }

            ViewedItems.Add(item);
        }

        itemListComponent.UpdateItemList(ViewedItems);

        // Icons are reused across pages, so the markers and skill overlays have to be reassigned
        // after every refill.
        UpdateSelectedMaterialIcon();
        UpdateSkillLevelupIcon(currentBaseItemInfo);
    }

    public void UpdateUI(ulong baseItemId, List<ulong> materialIds)
    {
        currentBaseItemId = baseItemId;
        currentBaseItemInfo = G.ItemInventory.Inventory.Find((ItemInfo item) => { return item.Id == baseItemId; });

        expInfo.UpdateBaseItem(currentBaseItemInfo);
        UpdateMaterials(materialIds);
        UpdateSkillLevelupIcon(currentBaseItemInfo);
        UpdateInventoryCount();
    }

    public void UpdateMaterials(List<ulong> materialIds)
    {
        selectedMaterialIds = materialIds;
        UpdateSelectedMaterialIcon();
        // A null material list is priced as zero materials.
        UpdateGold(currentBaseItemInfo, (uint)((selectedMaterialIds == null) ? 0 : selectedMaterialIds.Count));
        expInfo.UpdateMaterials(currentBaseItemInfo, selectedMaterialIds);
    }

    private void UpdateMaterialItemFull(bool isFull)
    {
        for (int i = 0; i < itemListComponent.IconList.Count; i++)
        {
            EnhanceMaterialSelectItemIconComponent icon = itemListComponent.IconList[i] as EnhanceMaterialSelectItemIconComponent;
            if (icon != null && icon.currentItemInfo != null)
            {
                icon.SetUnSelectableMode(isFull);
            }
        }
    }

    private void UpdateGold(ItemInfo baseItem, uint itemCount)
    {
        // Without a base item the gold display keeps its previous value.
        if (baseItem == null)
        {
            return;
        }

        var amount = ItemTaskUtils.CalcItemEnhancePrice(baseItem, itemCount);
        goldConsumeUI.SetNeedGold(amount);
        goldConsumeUI.SetEnhanceAppeal();
    }

    private void UpdateSelectedMaterialIcon()
    {
        for (int i = 0; i < selectedItemMarks.Count; i++)
        {
            // Every marker is detached first, so a recycled icon never keeps a mark that belonged
            // to another item.
            selectedItemMarks[i].DetachItem(transform);
        }

        for (int i = 0; i < selectedMaterialIds.Count; i++)
        {
            // Only selected items that are on the current page get a marker; selections on other
            // pages stay counted but show no mark.
            EnhanceMaterialSelectItemIconComponent item = itemListComponent.IconList.Find((RecyclableItemIconComponent icon) => icon.Icon.currentItemInfo != null && icon.Icon.currentItemInfo.Id == selectedMaterialIds[i]) as EnhanceMaterialSelectItemIconComponent;
            if (item != null)
            {
                selectedItemMarks[i].AttachItem(item);
            }
        }

        // When the selection reaches the maximum, the remaining unselected icons are covered so
        // that no further material looks pickable.
        UpdateMaterialItemFull(selectedMaterialIds.Count == Constants.ENHANCEMENT_MATERIAL_AMOUNT_MAXIMUM);
    }

    private void UpdateSkillLevelupIcon(ItemInfo baseItem)
    {
        // IconList can still be null before MakeIcon has built the icons.
        if (itemListComponent.IconList == null)
        {
            return;
        }

        for (int i = 0; i < itemListComponent.IconList.Count; i++)
        {
            EnhanceMaterialSelectItemIconComponent icon = itemListComponent.IconList[i] as EnhanceMaterialSelectItemIconComponent;
            icon.UpdateOverlayIcon(baseItem);
        }
    }

    private void UpdateInventoryCount()
    {
        nowCountLabel.text = G.ItemInventory.Inventory.Count.ToString();
        // Shows the current item count against the user's item limit.
        maxCountLabel.text = G.UserInfo.ItemLimits.Item.ToString();
    }

    private void Reposition()
    {
        // The grid is enabled before Reposition is called so the layout actually runs.
        iconRootGrid.enabled = true;
        iconRootGrid.Reposition();
    }

    private void onSwitchTab(int index)
    {
        G.audioManager.PlaySE((ushort)SEID.BUTTON01, eSOUNDPRIORITY.SYSTEM_SE);
        // The filter changes, so the list is filtered again and the page count recalculated before
        // the page is refilled.
        activeTabCode = ItemEnhanceTaskView.TabOrder[index];
        UpdateFilteredItemList();
        UpdatePageItems();
    }

    private void OnSelectAutoRecommendMaterialButton()
    {
        G.audioManager.PlaySE((ushort)SEID.BUTTON01, eSOUNDPRIORITY.SYSTEM_SE);
        // The panel itself changes no selection here; it only sends the command to the enhance
        // task.
        G.taskScheduler.SendMessage(TaskType.ItemEnhance, CommandCode.ItemEnhance_AutoSelection, null);
    }
    private void OnCancelAll()
    {
        G.audioManager.PlaySE((ushort)SEID.BUTTON02, eSOUNDPRIORITY.SYSTEM_SE);
        G.taskScheduler.SendMessage(TaskType.ItemEnhance, CommandCode.ItemEnhance_ClearSelection, null);
    }
    private void OnSelectionDone()
    {
        G.audioManager.PlaySE((ushort)SEID.BUTTON00, eSOUNDPRIORITY.SYSTEM_SE);
        G.taskScheduler.SendMessage(TaskType.ItemEnhance, CommandCode.ItemEnhance_SelectionDone, null);
    }

    private void OnPushPageButton(int index)
    {
        // A page button jumps straight to that page's first item, for example page 3 at 20 per
        // page starts at 60.
        ShowStartItemIndex = index * itemListComponent.ViewedItemCount;
        UpdatePageItems();
    }

    private void OnSort(ItemInventorySortButton.eItemSortOrderType id)
    {
        activeSortType = id;
        // Sorts the already filtered list in place without filtering it again, then refills the
        // current page.
        SortItemInfo(filteredItemList, activeSortType, currentBaseItemInfo);
        UpdatePageItems();
    }

    private static void SortItemInfo(List<ItemInfo> list, ItemInventorySortButton.eItemSortOrderType id, ItemInfo baseItem)
    {
        System.Func<ItemInfo, ItemInfo, int> sortFunction = null;

        // Recommended order needs the base item to compare against; every other order comes from
        // the shared comparer table keyed by the sort type.
        if (id == ItemInventorySortButton.eItemSortOrderType.RecommendPriority)
        {
            sortFunction = (ItemInfo x, ItemInfo y) => { return ItemInventorySortButton.RecommendSortForEnhanceMaterialSelect(x, y, baseItem); };
        }
        else
        {
            sortFunction = ItemInventorySortButton.ItemInventorySortFuncTable[id];
        }

        // List.Sort is not stable, so items that compare equal may swap places between sorts.
        list.Sort((ItemInfo x, ItemInfo y) => { return sortFunction(x, y); });
    }

    /// <summary>
    /// Fills the base item's preview: its icon, its name, its current, maximum and predicted
    /// levels, and an exp gauge for the state after the selected materials are used.
    /// </summary>
    private class UIExpInformation
    {
        private UILabel nameLabel;
        private UILabel nowLevelLabel;
        private UILabel maxLevelLabel;
        private UILabel afterLevelLabel;
        private UILabel expLabel;

        private UISprite gaugeSprite;
        private GameObject gaugeLevelupFilterObject;

        private GameObject lateInfoObject;

        private ItemIconComponent icon;

        public UIExpInformation(Art_GameObjectList objList)
        {
            SetupLevel(objList.FindByName("list0").GetComponent<Art_GameObjectList>());
            SetupGauge(objList.FindByName("list1").GetComponent<Art_GameObjectList>());
            var left = Object.Instantiate(ItemIconComponent.ItemIconPrefab);
            icon = left.AddComponent<ItemIconComponent>();
            icon.transform.SetParentAndReset(objList.FindByName("node0").gameObject.transform);
        }

        private void SetupLevel(Art_GameObjectList objList)
        {
            nameLabel = objList.FindByName("text0").gameObject.GetComponent<UILabel>();
            nowLevelLabel = objList.FindByName("text1").gameObject.GetComponent<UILabel>();
            maxLevelLabel = objList.FindByName("text2").gameObject.GetComponent<UILabel>();
            afterLevelLabel = objList.FindByName("text3").gameObject.GetComponent<UILabel>();
        }

        private void SetupGauge(Art_GameObjectList objList)
        {
            expLabel = objList.FindByName("text0").gameObject.GetComponent<UILabel>();
            gaugeSprite = objList.FindByName("icon0").gameObject.GetComponent<UISprite>();
            lateInfoObject = objList.FindByName("icon1").gameObject;
            gaugeLevelupFilterObject = objList.FindByName("icon2").gameObject;
        }

        public void UpdateBaseItem(ItemInfo baseItem)
        {
            // The icon is rebuilt only when the master item changes, so choosing more materials
            // for the same base item does not rebuild it.
            if (icon.currentItemInfo == null || icon.currentItemInfo.MasterItemId != baseItem.MasterItemId)
            {
                icon.Initialize(baseItem.MasterItemId);
                icon.SetActiveButton(false);
            }
        }

        public void UpdateMaterials(ItemInfo baseItem, List<ulong> materialIds)
        {
            // The level and exp after enhancement are worked out from the base item and the
            // selected material ids.
            ItemInfo enhancedItemInfo = baseItem.CalcEnhancedItemInfo(materialIds);

            nameLabel.text = baseItem.Master.name_str_id;
            nowLevelLabel.text = baseItem.Level.ToString();
            maxLevelLabel.text = "/" + baseItem.GetMaxLevelCurrentEvolve().ToString();
            afterLevelLabel.text = enhancedItemInfo.Level.ToString();
            // The extra info is shown only while the predicted item can still level, and the
            // level-up filter only when the predicted level differs from the current one.
            lateInfoObject.SetActive(!enhancedItemInfo.IsLevelMax());
            gaugeLevelupFilterObject.SetActive(baseItem.Level != enhancedItemInfo.Level);

            if (enhancedItemInfo.IsLevelMax())
            {
                expLabel.text = String.ConvertString(85588);
                // In this branch the predicted item is already at max level, so the condition
                // always comes out as a full gauge.
                gaugeSprite.fillAmount = baseItem.IsLevelMax() ? 1.0f : enhancedItemInfo.IsLevelMax() ? 1.0f : enhancedItemInfo.GetCurrentExpRatio();
            }
            else
            {
                ItemExpData currentExpData = enhancedItemInfo.GetCurrentLevelExpData();
                if(currentExpData != null)
                {
                    // Shows the exp still needed for the next level, grouped with separators, for
                    // example 1234 becomes "1,234".
                    long rest = currentExpData.NextExp - enhancedItemInfo.Exp;
                    expLabel.text = rest.ToString("#,0");
                    gaugeSprite.fillAmount = enhancedItemInfo.GetCurrentExpRatio();
                }
                else
                {
                    // Without exp data for the level, the label shows 0 and the gauge is empty.
                    expLabel.text = "0";
                    gaugeSprite.fillAmount = 0f;
                }
            }
        }
    }

    /// <summary>
    /// Moves one numbered check mark between its resting place under the panel and the icon of the
    /// material it marks, and keeps that icon's selected flag in step.
    /// </summary>
    private class UIMaterialMarker
    {
        EnhanceMaterialSelectItemIconComponent targetItem;
        GameObject marker;

        public UIMaterialMarker(GameObject markerObject, Transform detaultParent)
        {
            marker = markerObject;
            marker.transform.SetParentAndReset(detaultParent);
        }

        public void AttachItem(EnhanceMaterialSelectItemIconComponent item)
        {
            // Attaching to the icon already held does nothing.
            if(targetItem == item)
            {
                return;
            }

            targetItem = item;
            targetItem.SetSeleteced(true);
            // Reparenting the marker under the icon makes it follow that icon in the grid.
            marker.transform.SetParentAndReset(targetItem.transform);
            marker.SetActive(true);
        }

        public void DetachItem(Transform detaultParent)
        {
            // A marker that already rests under the default parent is not attached, so there is
            // nothing to undo.
            if(marker.transform.parent == detaultParent)
            {
                return;
            }

            if(targetItem != null)
            {
                // The icon is unflagged before the marker leaves, so SetUnSelectableMode may cover
                // it again.
                targetItem.SetSeleteced(false);
                targetItem = null;
            }

            marker.transform.SetParentAndReset(detaultParent);
            marker.SetActive(false);
        }
    }
}
