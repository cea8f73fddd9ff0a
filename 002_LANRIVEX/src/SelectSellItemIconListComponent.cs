/*
 * Runs the item-sell selection screen. It wires child widgets, a page bar and a recyclable icon
 * grid, then shows one page of a filtered, sorted item list with numbered check marks on the
 * selected items. Order matters: child setup comes first, then InitializeAfterSetupGameObjectList,
 * which needs itemPage and bgSwipe, then Setup, whose one-frame wait builds the icons before
 * onComplete runs. The item list and the selection arrive through UpdateItemList and
 * SetSelectedItems. Tab, confirm and reset actions leave as ItemSell task messages instead of
 * changing the lists here.
 */
using LANRIVEX;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SelectSellItemIconListComponent : GameObjectListComponentBase {
    
    public enum eAnimationType{
        Open,
        Close,
    }
    Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

    [SerializeField]
    UIButton confirmSellButton;
    [SerializeField]
    UIButton resetItemSelectButton;
    [SerializeField]
    UILabel sellPriceLabel;

    UITabControl tabControl;
    UIButton extensionButton;
    ItemInventorySortButton sortButton;
    UILabel nowCountLabel;
    UILabel maxCountLabel;
    ItemListPageComponent itemPage;
    UIWidget itemAreaWidget;
    ConsumeGoldComponent goldClearingUI;
    UIGrid iconRootGrid;
    GameObject uiCollision;
    RecyclableItemIconListComponent itemListComponent;
    UISwipeComponent bgSwipe;
    /// <summary>
    /// Index into filteredItemList of the first item on the current page. OnPushPageButton keeps it
    /// in step with ItemListPageComponent.ActivePage, and UpdatePageItems clamps it.
    /// </summary>
    int ShowStartItemIndex;
    
    /// <summary>
    /// Pool of ITEM_SELL_MAXIMUM check marks. Mark i belongs to selectedItems[i], so the selection
    /// must not exceed the pool size.
    /// </summary>
    List<CheckMarkIconComponent> displayCheckMarkIcons = new List<CheckMarkIconComponent>();
    ItemInventorySortButton.eItemSortOrderType activeSortType = ItemInventorySortButton.eItemSortOrderType.RecommendPriority;
    eCLASS activeTabCode = eCLASS.ALL;

    List<ItemInfo> filteredItemList = new List<ItemInfo>();
    public Action OnExtensionInventory;

    List<ItemInfo> selectedItems = new List<ItemInfo>();

    void pushExtensionInventory()
    {
        if (OnExtensionInventory != null)
        {
            OnExtensionInventory ();
        }
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        
        switch (obj.name){
        case "list0":
            this.tabControl = new UITabControl();
            Art_GameObjectList tabList = obj.obj.GetComponent<Art_GameObjectList>();
            // The tab child must hold "tab_0" to "tab_3". The index OnSwitchTab receives is mapped
            // through ItemEnhanceTaskView.TabOrder.
            for(int i=0 ; i<4 ; ++i)
            {
                this.tabControl.AddTab(tabList.FindByName("tab_" + i), OnSwitchTab);
            }
            break;
        case "button0":
            this.extensionButton = obj.obj.GetComponent<UIButton>();
            EventDelegate.Add(this.extensionButton.onClick, this.pushExtensionInventory);
            break;
        case "button2":
            this.confirmSellButton = obj.obj.GetComponent<UIButton>();
            EventDelegate.Add(this.confirmSellButton.onClick, OnConfirmSellItemsButton);
            break;
        case "button3":
            this.resetItemSelectButton = obj.obj.GetComponent<UIButton>();
            EventDelegate.Add(this.resetItemSelectButton.onClick, OnResetSelectItemsButton);
            break;
        case "text0":
            this.nowCountLabel = obj.GetComponent<UILabel>();
            break;
        case "text1":
            this.maxCountLabel = obj.GetComponent<UILabel>();
            break;
        case "node0":

            // Placeholder children are cleared before the page bar prefab is attached. Its page
            // taps feed OnPushPageButton.
            GameObjectExtensions.DestroyAllChildren(obj.obj);

            GameObject itemPageObj = GameObject.Instantiate(ItemListPageComponent.UIPrefab) as GameObject;
            itemPageObj.transform.SetParentAndReset(obj.obj.transform);
            this.itemPage = itemPageObj.AddComponent<ItemListPageComponent>();
            this.itemPage.OnPushPageButton = this.OnPushPageButton;
            break;

        case "node1":
            this.itemAreaWidget = obj.obj.GetComponent<UIWidget>();
            break;

        case "node2":

            GameObject consumePageObj = GameObject.Instantiate(ConsumeGoldComponent.UIPrefab) as GameObject;
            consumePageObj.transform.SetParentAndReset(obj.obj.transform);
            this.goldClearingUI = consumePageObj.AddComponent<ConsumeGoldComponent>();
            break;
            
        case "grid":
            // GridItemListComponentだけをおくために、Gridを取ってくる
            this.iconRootGrid = obj.obj.GetComponent<UIGrid>();
            GameObjectExtensions.DestroyAllChildren(this.iconRootGrid.gameObject);
            // With hideInactive, NGUI's UIGrid skips inactive children when laying out, so unused
            // recycled icons leave no gaps.
            this.iconRootGrid.hideInactive = true;
            break;

        case "collision":
            this.uiCollision = obj.obj;
            break;

        case "tween0":
            animations.Add(eAnimationType.Open,  obj.obj.GetComponent<Art_UIPlayTweens>());
            break;

        case "tween1":
            animations.Add(eAnimationType.Close, obj.obj.GetComponent<Art_UIPlayTweens>());
            break;

        case "swipe":
            this.bgSwipe = obj.obj.AddComponent<UISwipeComponent>();
            this.bgSwipe.Setup(UISwipeComponent.eMODE.HORIZONAL);
            break;
        }
    }
    
    protected override void InitializeAfterSetupGameObjectList()
    {
        // Relationを使って生成されるオブジェクトから呼び出す処理が多いので他のRelation展開より先に初期化にする
        this.itemListComponent = this.gameObject.AddComponent<RecyclableItemIconListComponent>();

        GameObject sortButtonObj = this.CurrentGameObjectList.FindByName("button1");
        this.sortButton = sortButtonObj.GetComponent<ItemInventorySortButton>();
        if(sortButton == null) 
        {
            sortButton = sortButtonObj.AddComponent<ItemInventorySortButton>();
        }
        this.sortButton.Initialize(null, this.CurrentGameObjectList.FindByName("icon0").GetComponent<UISprite>(), this.OnSort);
        
        // Nothing is selected at start, so selling stays off until UpdateSelectedItems sees a
        // selection.
        this.confirmSellButton.isEnabled = false;

        // itemPage and bgSwipe come from the "node0" and "swipe" children, so those must already
        // be set up. Background swipes step pages the same way the bar does.
        this.bgSwipe.OnSwipePrevious = this.itemPage.OnSwipePrevious;
        this.bgSwipe.OnSwipeNext = this.itemPage.OnSwipeNext;
    }
    
    public void Setup(eCLASS defaultFilterdClass, Action onComplete)
    {
        this.tabControl.SetDefaultTab(ItemEnhanceTaskView.ClassCodeToTabIndex(defaultFilterdClass));
        this.itemPage.Setup();
        // 売却品目ハートマークの生成
        this.MakeCheckMarkIcons();

        this.extensionButton.isEnabled = G.UserInfo.ItemLimits.IsItemExtendable;
        this.RefreshInventoryMaximum();

        G.dataloadManager.StartCoroutine(WaitMakeIcon(onComplete));
    }

    System.Collections.IEnumerator WaitMakeIcon(Action onComplete) 
    {
        // GridLayoutGroupがGrid要素を認識するまで1frame待つ
        yield return null;
        
        // 更新処理より前になるプロパティ取得のため、onCompleteをつくる
        MakeIcon(onComplete);
    }
    
    /// <summary>
    /// maxCount is how many icons fit the grid inside itemAreaWidget. The recyclable list creates
    /// that many through GenerateIconObject, then the grid is moved so the block is centred
    /// vertically in the area.
    /// </summary>
    private void MakeIcon(Action onComplete)
    {
        int maxCount = RecyclableItemIconListComponent.CalcGridInItemCount(this.iconRootGrid, this.itemAreaWidget);
        this.itemListComponent.Setup(this.iconRootGrid.transform, this.GenerateIconObject, maxCount, onComplete);
        this.iconRootGrid.transform.localPosition = RecyclableItemIconListComponent.CalcGridCenterPositionForVertical(this.iconRootGrid, this.itemAreaWidget);
    }
    
    
    private RecyclableItemIconComponent GenerateIconObject()
    {
        GameObject go = new GameObject();
        ChangeLayer.Change(go, ChangeLayer.eLAYER.GUI, false);
        RecyclableItemIconComponent item = go.AddComponent<SellSelectItemIconComponent>();
        // Zero-padded names keep creation order under Reposition's alphabetical sort:
        // "ItemIcon_010" sorts after "ItemIcon_009", whereas "ItemIcon_10" would sort before
        // "ItemIcon_9".
        item.gameObject.name = "ItemIcon_" + itemListComponent.IconList.Count.ToString("000");
        
        item.OnSwipePrevious = itemPage.OnSwipePrevious;
        item.OnSwipeNext = itemPage.OnSwipeNext;
        
        return item;
    }
    
    private void MakeCheckMarkIcons()
    {
        GameObject checkMarkIconPrefab = CheckMarkIconComponent.CheckMarkPrefab;
        for (int i=0 ; i<Constants.ITEM_SELL_MAXIMUM ; i++)
        {
            GameObject addIconObject = NGUITools.AddChild(this.gameObject, checkMarkIconPrefab);
            addIconObject.SetActive(false);
            
            this.displayCheckMarkIcons.Add(addIconObject.GetComponent<CheckMarkIconComponent>());
        }
    }
    
    /// <summary>
    /// Each Open adds one OnReplace handler, so each call must be balanced by one OnRelease.
    /// </summary>
    public void Open()
    {
        G.ItemInventory.OnReplace += this.ReplaceInventoryItem;
        this.Reposition();
        this.animations[eAnimationType.Open].Play();
    }
    
    public void OnRelease()
    {
        G.ItemInventory.OnReplace -= this.ReplaceInventoryItem;
        this.itemListComponent.OnRelease();
    }
    
    /// <summary>
    /// Redraws only the icon showing the replaced item before forwarding that item to the ItemSell
    /// task.
    /// </summary>
    private void ReplaceInventoryItem(ItemInfo info)
    {
        this.itemListComponent.RefreshItemIcon(info);
        // お知らせマーカー用に、差分通知を送る。
        G.taskScheduler.SendMessage(TaskType.ItemSell, (ushort)eTaskEventID.ITEM_ENHANCE_SELL_UPDATE_SELECT, info);
    }
    
    /// <summary>
    /// The list is kept by reference and sorted in place, so the caller's list is reordered too.
    /// ViewedItemCount must be non-zero, because UpdateMaxPage divides by it. The page range is
    /// updated first so UpdatePageItems clamps against the new ActivePage.
    /// </summary>
    public void UpdateItemList(List<ItemInfo> infos, eCLASS classcode)
    {
        this.filteredItemList = infos;
        this.itemPage.UpdateMaxPage(this.filteredItemList.Count, this.itemListComponent.ViewedItemCount);

        SortItemInfo(this.filteredItemList, this.activeSortType);

        UpdatePageItems();
        this.UpdateInventoryCount();
    }
    
    public void SetSelectedItems(List<ItemInfo> items) 
    {
        this.selectedItems = items;
        UpdateSelectedItems();
    }
    
    /// <summary>
    /// All marks are hidden first. Mark i, numbered i + 1, is then placed on the visible icon
    /// showing selectedItems[i]. Selected items on other pages get no mark but still count toward
    /// the buttons, the full check and the price. For example, three selected items with one on
    /// this page give a single mark numbered by its selection order, and the price is the sum of
    /// all three.
    /// </summary>
    private void UpdateSelectedItems()
    {
        for (int i=0 ; i<this.displayCheckMarkIcons.Count ; i++)
        {
            this.displayCheckMarkIcons[i].Hide(this.gameObject);
        }
        
        for (int i=0 ; i<this.selectedItems.Count ; i++)
        {
            RecyclableItemIconComponent icon = this.itemListComponent.IconList.Find((RecyclableItemIconComponent ico) => { return ico.currentItemInfo == this.selectedItems[i]; });
            
            if(icon != null)
            {
                this.displayCheckMarkIcons[i].SetData((i + 1), icon.gameObject);
            }
        }
        
        this.confirmSellButton.isEnabled = this.selectedItems.Count != 0;
        this.resetItemSelectButton.isEnabled = this.selectedItems.Count != 0;
        // At exactly ITEM_SELL_MAXIMUM selections, the sellable icons are covered to show that no
        // more can be added.
        this.UpdateMaterialItemFull(this.selectedItems.Count == Constants.ITEM_SELL_MAXIMUM);

        this.goldClearingUI.SetSellingPrice((uint)this.selectedItems.Select(item => item.SellPrice()).Sum());
    }

    /// <summary>
    /// If UpdateMaxPage clamped ActivePage down, the start index is pulled back to match. The first
    /// ShowStartItemIndex items are then skipped and at most ViewedItemCount are taken. With 30
    /// items, start 24 and 12 per page, items 24 to 29 are shown.
    /// </summary>
    private void UpdatePageItems()
    {
        if (this.itemPage.ActivePage * this.itemListComponent.ViewedItemCount < this.ShowStartItemIndex) 
        {
            this.ShowStartItemIndex = this.itemPage.ActivePage * this.itemListComponent.ViewedItemCount;
        }
        
        List<ItemInfo> pageItemList = new List<ItemInfo>(this.itemListComponent.ViewedItemCount);
        int startCounter = ShowStartItemIndex;
        for (int i=0 ; i < filteredItemList.Count && pageItemList.Count < this.itemListComponent.ViewedItemCount ; i++) 
        {
            ItemInfo item = this.filteredItemList[i];
            
            if (startCounter != 0)
            {
                startCounter--;
                continue;
            }
            
            pageItemList.Add(item);
        }
        
        this.itemListComponent.UpdateItemList(pageItemList);

        this.UpdateSelectedItems();
    }

    public void RefreshInventoryMaximum()
    {
        UpdateInventoryCount();
        this.extensionButton.isEnabled = G.UserInfo.ItemLimits.IsItemExtendable;
    }

    /// <summary>
    /// Icons with no item are skipped, and SellSelectItemIconComponent decides which icons take the
    /// cover.
    /// </summary>
    private void UpdateMaterialItemFull(bool isFull)
    {
        for (int i = 0; i < this.itemListComponent.IconList.Count; i++) 
        {
            SellSelectItemIconComponent icon = this.itemListComponent.IconList [i] as SellSelectItemIconComponent;
            
            if(icon == null || icon.currentItemInfo == null){ continue;}
            icon.SetUnSelectableMode(isFull);
        }
    }

    private void UpdateInventoryCount()
    {
        this.nowCountLabel.text = G.ItemInventory.Inventory.Count.ToString();
        this.maxCountLabel.text = G.UserInfo.ItemLimits.Item.ToString();
    }

    private void Reposition()
    {
        this.iconRootGrid.sorting = UIGrid.Sorting.Alphabetic;
        this.iconRootGrid.enabled = true;
        this.iconRootGrid.Reposition();
    }
    
    /// <summary>
    /// Confirm and reset only post to the ItemSell task. selectedItems changes here only through
    /// SetSelectedItems.
    /// </summary>
    private void OnConfirmSellItemsButton()
    {
        G.taskScheduler.PostMessage(TaskType.ItemSell, (ushort)eTaskEventID.ITEM_ENHANCE_SELL_CONFIRM, null);
    }
    
    private void OnResetSelectItemsButton()
    {
        G.taskScheduler.PostMessage(TaskType.ItemSell, (ushort)eTaskEventID.ITEM_ENHANCE_SELL_RESET_SELECT, null);
    }
    
    /// <summary>
    /// activeTabCode is stored here, but the shown list changes only when UpdateItemList is called.
    /// </summary>
    private void OnSwitchTab(int index)
    {
        G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);
        this.activeTabCode = ItemEnhanceTaskView.TabOrder[index];
        G.taskScheduler.SendMessage(TaskType.ItemSell, (ushort)eTaskEventID.ITEM_SWITCH_FILTER, this.activeTabCode);
    }
    
    /// <summary>
    /// index is a zero-based page, so page 2 with 12 icons per page starts at item 24.
    /// </summary>
    private void OnPushPageButton(int index) 
    {
        
        this.ShowStartItemIndex = index * this.itemListComponent.ViewedItemCount;
        UpdatePageItems();
    }
    
    /// <summary>
    /// Re-sorts the current filtered list and redraws without resetting ShowStartItemIndex, so the
    /// same position shows the newly ordered items.
    /// </summary>
    private void OnSort(ItemInventorySortButton.eItemSortOrderType id)
    {
        this.activeSortType = id;
        SortItemInfo(this.filteredItemList, id);
        UpdatePageItems();
    }
    
    /// <summary>
    /// RecommendPriority uses its own comparison, and other orders come from
    /// ItemInventorySortFuncTable. List.Sort is not stable, so items the comparison rates equal may
    /// change relative order between sorts.
    /// </summary>
    private static void SortItemInfo(List<ItemInfo> list, ItemInventorySortButton.eItemSortOrderType id)
    {
        Func<ItemInfo, ItemInfo, int> sortFunction = null;
        
        if (id == ItemInventorySortButton.eItemSortOrderType.RecommendPriority)
        {
            sortFunction = ItemInventorySortButton.RecommendSortForItemInventory;
        }
        else
        {
            sortFunction = ItemInventorySortButton.ItemInventorySortFuncTable[id];
        }
        
        list.Sort((x, y)=>{ return sortFunction(x, y); });
    }
}
