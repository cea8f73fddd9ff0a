/*
 * Popup that lists owned equipment for selection in one of several modes. SetupByGameObjectData
 * binds the prefab's named children. InitializeAfterSetupGameObjectList adds the recyclable icon
 * list and sort button and wires swipes to the page component. Setup stores the mode and builds
 * icons one frame later. UpdateItemList copies the items, filters them by class tab, sorts them,
 * sets the page count and shows the slice for the current page. Open subscribes to inventory
 * replacement events and Close unsubscribes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace LANRIVEX.ItemUI
{
	//装備品選択ポップアップ
	public class EquipItemSelectListComponent : GameObjectListComponentBase , IItemEnhanceStatePanelComponent
	{
		#region Sub Types
		private enum eANIMATION
		{
			OPEN,
			CLOSE,
		}
		/// <summary>
		/// Chooses which icon type GenerateIconObject builds and which recommended sort is used;
		/// ENHANCE_MATERIALSELECT matches no generator branch, so GenerateIconObject returns null
		/// for it.
		/// </summary>
		public enum eUIMODE
		{
			ENHANCE_BASESELECT,
			ENHANCE_MATERIALSELECT,
			EVOLVE_BASESELECT,
			JEWEL_BASESELECT,
		}
		#endregion // Sub Types

		private UIButton evolveMaterialInventoryButton;
		
		private UILabel informationLabel;
		private UIGrid iconRootGrid;

		private UILabel nowCountLabel;
		private UILabel maxCountLabel;

		private UITabControl tabControl;
		private ItemInventorySortButton sortButton;

		private ItemListPageComponent itemPage;
		
		private UIWidget itemAreaWidget;
		private UISwipeComponent bgSwipe; // ページ切り替え

		private RecyclableItemIconListComponent itemListComponent;
		/// <summary>
		/// Filled from the "tween0" and "tween1" children; Open and Close index it directly, so
		/// both entries must exist.
		/// </summary>
		private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

		private eUIMODE mode;
		private LANRIVEX.Tables.eCLASS activeTabCode = LANRIVEX.Tables.eCLASS.ALL;
		private ItemInventorySortButton.eItemSortOrderType activeSortType = ItemInventorySortButton.eItemSortOrderType.RecommendPriority;

		/// <summary>
		/// displayAllItemList is a private copy of the last list given; filteredItemList is its
		/// tab-filtered, sorted subset that paging reads.
		/// </summary>
		private List<ItemInfo> displayAllItemList;
		private List<ItemInfo> filteredItemList;
		/// <summary>
		/// Index in filteredItemList of the first shown item, normally the page index times the
		/// page size.
		/// </summary>
		private int ShowStartItemIndex = 0;

		public System.Action<ItemInfo> OnTapItemIconForJewelEnhanceBase;
		public System.Action PushEvolveMaterial;

		private GameObject twinklePrefab;

		public static string GetPrefabPath { get { return "UI/Common/Component/pre_Pnl_Mix_baseSelect"; } }

		#region GameObjectList
		protected override void SetupByGameObjectData(GameObjectData obj)
		{
			base.SetupByGameObjectData(obj);

			switch (obj.name)
			{
				case "button0":
					evolveMaterialInventoryButton = obj.GetComponent<UIButton>();
					EventDelegate.Add(evolveMaterialInventoryButton.onClick, this.OnPushEvolveMaterial);
					break;

				case "button1":
					obj.obj.SetActive(false);
					break;

				case "localize"	: informationLabel = obj.GetComponent<UILabel>(); break;
				// Dictionary.Add throws if the same tween name appears twice in the list.
				case "tween0"	: anim.Add(eANIMATION.OPEN, obj.GetComponent<Art_UIPlayTweens>()); anim[eANIMATION.OPEN].AttachTweenObserver(); break;
				case "tween1"	: anim.Add(eANIMATION.CLOSE, obj.GetComponent<Art_UIPlayTweens>()); anim[eANIMATION.CLOSE].AttachTweenObserver(); break;
				case "node0":
					{
						obj.obj.DestroyAllChildren();
						GameObject page = GameObject.Instantiate(ItemListPageComponent.UIPrefab);
						page.transform.SetParentAndReset(obj.obj.transform);
						itemPage = page.AddComponent<ItemListPageComponent>();
						itemPage.OnPushPageButton = OnPushPageButton;
					}
					break;
				case "grid":
					iconRootGrid = obj.obj.GetComponent<UIGrid>();
					// Clears design-time children; hideInactive keeps inactive recycled icons from
					// taking grid slots.
					iconRootGrid.gameObject.DestroyAllChildren();
					iconRootGrid.hideInactive = true;
					break;
				case "node1"	: itemAreaWidget = obj.obj.GetComponent<UIWidget>(); break;
				case "text0"	: nowCountLabel = obj.obj.GetComponent<UILabel>(); break;
				case "text1"	: maxCountLabel = obj.obj.GetComponent<UILabel>(); break;
				case "list0":
					{
						tabControl = new UITabControl();
						Art_GameObjectList list = obj.obj.GetComponent<Art_GameObjectList>();

						// Tabs come from children "button0" to "button3"; OnSwitchTab turns the
						// clicked index into a class code through ItemEnhanceTaskView.TabOrder.
						for (int i = 0; i < 4; ++i)
						{
							tabControl.AddTab(list.FindByName("button" + i.ToString()), this.OnSwitchTab);
						}
					}
					break;
				case "swipe":
					bgSwipe = obj.obj.AddComponent<UISwipeComponent>();
					bgSwipe.Setup(UISwipeComponent.eMODE.HORIZONAL);
					break;
			}
		}

		/// <summary>
		/// Runs after the children are bound, so it needs "swipe" and "node0" to have set bgSwipe
		/// and itemPage.
		/// </summary>
		protected override void InitializeAfterSetupGameObjectList()
		{
			itemListComponent = this.gameObject.AddComponent<RecyclableItemIconListComponent>();

			var sortButtonObject = CurrentGameObjectList.FindByName("button2");
			sortButton = sortButtonObject.GetComponent<ItemInventorySortButton>();
			if (sortButton == null)
			{
				sortButton = sortButtonObject.gameObject.AddComponent<ItemInventorySortButton>();
			}
			sortButton.Initialize(null, CurrentGameObjectList.FindByName("icon0").GetComponent<UISprite>(), onSort);

			bgSwipe.OnSwipePrevious = itemPage.OnSwipePrevious;
			bgSwipe.OnSwipeNext = itemPage.OnSwipeNext;
		}
		#endregion // GameObjectList

		public void Setup(eUIMODE mode, LANRIVEX.Tables.eCLASS defaultClassCode, string information, System.Action onComplete)
		{
			// The mode is stored before icons exist because GenerateIconObject reads it when the
			// list calls back.
			this.mode = mode;
			this.activeTabCode = defaultClassCode;

			// 右の素材インベントリボタン
			evolveMaterialInventoryButton.gameObject.SetActive(this.mode == eUIMODE.EVOLVE_BASESELECT);

			// 説明テキスト
			informationLabel.text = information;

			// ページ設定
			itemPage.Setup();

			// 次フレームでアイコン作成
			G.dataloadManager.StartCoroutine(this.WaitMakeIcon(onComplete));
		}

		/// <summary>
		/// Yields once so MakeIcon runs on the next frame; the coroutine runs on G.dataloadManager,
		/// not on this component.
		/// </summary>
		private IEnumerator WaitMakeIcon(System.Action onComplete)
		{
			yield return null;
			this.MakeIcon(onComplete);
		}

		private void MakeIcon(System.Action onComplete)
		{
			// The number of icons that fit in itemAreaWidget; the list's ViewedItemCount acts as
			// the page size throughout.
			int generateCount = RecyclableItemIconListComponent.CalcGridInItemCount(iconRootGrid, itemAreaWidget);
			itemListComponent.Setup(iconRootGrid.transform, GenerateIconObject, generateCount, onComplete);
			
			// gridの位置調整
			iconRootGrid.transform.localPosition = RecyclableItemIconListComponent.CalcGridCenterPositionForVertical(iconRootGrid, itemAreaWidget);
		}

		public void UpdateItemList(List<ItemInfo> infos, LANRIVEX.Tables.eCLASS currentClassCode)
		{
			this.activeTabCode = currentClassCode;
			UpdateItemList(infos);
		}

		public void UpdateItemList(List<ItemInfo> infos)
		{
			// Copies the list so later changes to the caller's list do not affect the display.
			this.displayAllItemList = new List<ItemInfo>(infos);

			tabControl.SetDefaultTab(ItemEnhanceTaskView.ClassCodeToTabIndex(activeTabCode));
			// The filtered list must be rebuilt before UpdatePageItems slices it.
			UpdateFilteredItemList();
			UpdateInventoryCount();
			UpdatePageItems();
		}

		private void UpdatePageItems()
		{
			// Only pulls the start back, never forward. Example: page size 20, ActivePage 1 after
			// the list shrank, start 60, so the start becomes 20.
			if (itemPage.ActivePage * itemListComponent.ViewedItemCount < ShowStartItemIndex)
			{
				ShowStartItemIndex = itemPage.ActivePage * itemListComponent.ViewedItemCount;
			}

			var activeList = new List<ItemInfo>(itemListComponent.ViewedItemCount);
			int skipCount = this.ShowStartItemIndex;
			// Skips ShowStartItemIndex entries, then takes up to one page. Example: 45 items, page
			// size 20, start 40, so items 40 to 44 give five icons.
			for (int i = 0; i < filteredItemList.Count && activeList.Count < itemListComponent.ViewedItemCount; ++i)
			{
				var info = filteredItemList[i];
				if (skipCount != 0)
				{
					--skipCount;
				}
				else
				{
					activeList.Add(info);
				}
			}

			this.itemListComponent.UpdateItemList(activeList);
		}

		// 所持品リスト上部の、現在の所持数／最大数
		private void UpdateInventoryCount()
		{
			nowCountLabel.text = G.ItemInventory.Inventory.Count.ToString();
			maxCountLabel.text = G.UserInfo.ItemLimits.Item.ToString();
		}

		// タブで絞り込み、ソートしてページ数を更新
		private void UpdateFilteredItemList()
		{
			filteredItemList = new List<ItemInfo>();

			displayAllItemList.ForEach(info =>
			{
				// ALL lets every item through; other tabs keep only items whose master class code
				// matches.
				if (activeTabCode == LANRIVEX.Tables.eCLASS.ALL || info.Master.GetClassCode() == activeTabCode)
				{
					filteredItemList.Add(info);
				}
			});

			SortItemInfo(filteredItemList, this.activeSortType, this.mode);

			// ページ数を変更
			itemPage.UpdateMaxPage(filteredItemList.Count, itemListComponent.ViewedItemCount);
		}

		private void Reposition()
		{
			// Alphabetic order follows creation order because icon names carry a zero-padded
			// three-digit count.
			iconRootGrid.sorting = UIGrid.Sorting.Alphabetic;
			iconRootGrid.enabled = true;
			iconRootGrid.Reposition();
		}

		#region Generate Icon
		private RecyclableItemIconComponent GenerateIconObject()
		{
			RecyclableItemIconComponent icon = null;

			if (this.mode == eUIMODE.ENHANCE_BASESELECT)
			{
				icon = GenerateEnhanceBaseIconObject();
			}
			else if (this.mode == eUIMODE.EVOLVE_BASESELECT)
			{
				icon = GenerateEvolveBaseIconObject();
			}
			else if (this.mode == eUIMODE.JEWEL_BASESELECT)
			{
				icon = GenerateJewelBaseIconObject();
			}

			if (icon == null)
			{
				return null;
			}

			// Names the icon from the current icon count (for example ItemIcon_007), so grid order
			// matches generation order.
			icon.gameObject.name = "ItemIcon_" + itemListComponent.IconList.Count.ToString("000");
			icon.OnSwipePrevious = itemPage.OnSwipePrevious;
			icon.OnSwipeNext = itemPage.OnSwipeNext;
			return icon;
		}

		private RecyclableItemIconComponent GenerateEnhanceBaseIconObject()
		{
			// Loaded once and reused for every icon this list generates.
			if (twinklePrefab == null)
			{
				twinklePrefab = EnhanceBaseSelectItemIconComponent.TwinkleLevelupPrefab;
			}
			return EnhanceBaseSelectItemIconComponent.GenerateIcon(twinklePrefab);
		}

		private RecyclableItemIconComponent GenerateEvolveBaseIconObject()
		{
			if (twinklePrefab == null)
			{
				twinklePrefab = EvolveBaseSelectItemIconComponent.TwinklePrefab;
			}
			return EvolveBaseSelectItemIconComponent.GenerateIcon(twinklePrefab);
		}

		private JewelBaseSelectItemIconComponent GenerateJewelBaseIconObject()
		{
			return JewelBaseSelectItemIconComponent.GenerateIcon(OnTapItemIconForJewelEnhanceBase);
		}
		#endregion // Generate Icon

		/// <summary>
		/// Entry point for the enhance panel; it forwards to the general Open with no tween
		/// callback.
		/// </summary>
		public void Open(ulong baseId, List<ulong> materials)	// 強化用パネル
		{
			Open(null);
		}

		public void Close()
		{
			Close(null);
		}

		public void Open(System.Action onTweenEnd)	// 汎用
		{
			itemListComponent.OnPreOpen();
			gameObject.SetActive(true);
			anim[eANIMATION.OPEN].Play(onTweenEnd);
			// Each Open adds a handler, so each Open must be paired with a Close.
			G.ItemInventory.OnReplace += this.ReplaceInventoryItem;
			// Runs after the object is activated, so the grid lays out its visible icons.
			Reposition();
		}

		public void Close(System.Action onTweenEnd)	// 汎用
		{
			// Unsubscribes before the close tween, so no icon refresh happens during the
			// animation.
			G.ItemInventory.OnReplace -= this.ReplaceInventoryItem;

			// The object is deactivated and onTweenEnd is called only after the close tween
			// finishes.
			anim[eANIMATION.CLOSE].Play(() =>
			{
				this.gameObject.SetActive(false);

				if (onTweenEnd != null)
				{
					onTweenEnd();
				}
			});
		}

		/// <summary>
		/// Refreshes only the icon for the replaced item; filtering, sorting and counts are left
		/// unchanged.
		/// </summary>
		private void ReplaceInventoryItem(ItemInfo info)
		{
			this.itemListComponent.RefreshItemIcon(info);
		}

		public void OnRelease()
		{
			this.itemListComponent.OnRelease();
		}

		#region Event

		private void OnPushEvolveMaterial( )
		{
			G.audioManager.PlaySE( (ushort)SE_ID.SE_SYSTEM_SELECT , eSOUNDPRIORITY.SYSTEM_SE );
			if(PushEvolveMaterial != null){
				PushEvolveMaterial();
			}
		}
		#endregion // Event


		#region Sort - Ascending/Exending

		/// <summary>
		/// Re-filters and re-sorts with the new class; the start index is kept and UpdatePageItems
		/// pulls it back to the active page.
		/// </summary>
		private void OnSwitchTab(int index)
		{
			G.audioManager.PlaySE( (ushort)SE_ID.SE_SYSTEM_SELECT , eSOUNDPRIORITY.SYSTEM_SE );
			activeTabCode = ItemEnhanceTaskView.TabOrder[index];
			UpdateFilteredItemList();
			UpdatePageItems();
		}

		// ページ切り替え
		private void OnPushPageButton(int index)
		{
			// Example: page index 2 with 20 icons per page starts at item 40.
			this.ShowStartItemIndex = index * this.itemListComponent.ViewedItemCount;
			UpdatePageItems();
		}

		/// <summary>
		/// Re-sorts the existing filtered list without filtering it again, keeping the current
		/// start index.
		/// </summary>
		private void onSort(ItemInventorySortButton.eItemSortOrderType id)
		{
			activeSortType = id;
			SortItemInfo(filteredItemList, activeSortType, this.mode);
			UpdatePageItems();
		}
		
		private static void SortItemInfo(List<ItemInfo> list, ItemInventorySortButton.eItemSortOrderType id, eUIMODE mode)
		{
			System.Func<ItemInfo, ItemInfo, int> sortFunction = null;
			// The recommended order depends on the mode; JEWEL_BASESELECT reuses the enhance
			// recommendation.
			if (id == ItemInventorySortButton.eItemSortOrderType.RecommendPriority)
			{
				if (mode == eUIMODE.ENHANCE_BASESELECT)
				{
					sortFunction = ItemInventorySortButton.RecommendSortForEnhanceBaseSelect;
				}
				else if (mode == eUIMODE.EVOLVE_BASESELECT)
				{
					sortFunction = ItemInventorySortButton.RecommendSortForEvolveBaseSelect;
				}
				else if (mode == eUIMODE.JEWEL_BASESELECT)
				{
					sortFunction = ItemInventorySortButton.RecommendSortForEnhanceBaseSelect; //強化用推奨 を使用する
				}
			}
			else
			{
				// Other orders come from the shared table; the Dictionary indexer throws if the id
				// has no entry.
				sortFunction = ItemInventorySortButton.ItemInventorySortFuncTable[id];
			}
			// List.Sort is not stable, so items that compare equal may change places between
			// sorts.
			list.Sort((x, y) =>
			{
				return sortFunction(x, y);
			});
		}
		#endregion // Sort - Ascending/Exending
	}
}
