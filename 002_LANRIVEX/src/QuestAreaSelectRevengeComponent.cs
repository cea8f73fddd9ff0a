/*
 * Shows the selectable quest areas as banners under three tabs. As the base class walks the named
 * children, SetupByGameObjectData caches the UI parts and builds the tabs. Setup must run after
 * that wiring; it refreshes the event tab lock, the ticket count, the area-type markers and the
 * navigation node, sorts the areas with EventSort and starts UpdateBanner. Tab clicks reach
 * PushTab through OnPushTab, and banner clicks reach OnSelectedArea through clickSelectedArea.
 * Open and Close play the tweens registered under eAnimation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Tables;

public class QuestAreaSelectRevengeComponent : GameObjectListComponentBase
	, QuestAreaSelectSwitchInterface
{
	public enum eTab
	{
		Scenario = 0,
		Revenge,
		Event,
	}

	private UI2DSprite bgSprite;

	private UIScrollView bannerScrollView;

	private UIGrid grid;

	private UILabel ticketCountLabel;

	private UIElementDisplay elementDisplay;

	private UITabControl tabControl;

	public System.Action<eTab> PushTab;

	private UIRestrictionFeatureFilter eventUnlock;
	private BoxCollider eventCollider;

	private UIRestrictionFeatureFilter revengeUnlock;
	private BoxCollider revengeCollider;

	private GameObject eventNavigation;
	private GameObject revengeNavigation;

	/// <summary>
	/// Maps the UITabControl index passed to each tab callback onto eTab, so keys 0 to TAB_NUM-1
	/// must all be present; button1 gives index 1 and so eTab.Revenge.
	/// </summary>
	private Dictionary<int, eTab> TabItems = new Dictionary<int, eTab>()
	{
		{ 0, eTab.Scenario },
		{ 1, eTab.Revenge },
		{ 2, eTab.Event },
	};

	public enum eAnimation : byte
	{
		OPEN,
		CLOSE,
	}

	/// <summary>
	/// Filled from "tween0" and "tween1"; Dictionary.Add throws if either name is met twice.
	/// </summary>
	private Dictionary<eAnimation, Art_UIPlayTweens> Tweens = new Dictionary<eAnimation, Art_UIPlayTweens>();

	private List<QuestAreaRevengeBannerComponent> banners = new List<QuestAreaRevengeBannerComponent>();

	public System.Action<QuestListController.AreaInfo> OnSelectedArea { get; set; }

	void clickSelectedArea(QuestListController.AreaInfo info)
	{
		if (OnSelectedArea != null)
		{
			OnSelectedArea(info);
		}
	}

	readonly int TAB_NUM = 3;

	/// <summary>
	/// Registers button0 to button2 as tabs in order, so each button's index matches its TabItems
	/// key. The lock filters are added to "list0" and "list1" inside the tab list, and the
	/// colliders of button2 (event) and button1 (revenge) are cached so that locking can block
	/// clicks.
	/// </summary>
	private void SetupTab(Art_GameObjectList objlist)
	{
		tabControl = new UITabControl();
		for (int i = 0; i < TAB_NUM; i++)
		{
			tabControl.AddTab(objlist.FindByName("button" + i), (index) =>
			{
				OnPushTab(TabItems[index]);
			});
		}

		eventUnlock = objlist.FindByName("list0").AddComponent<UIRestrictionFeatureFilter>();
		eventCollider = objlist.FindByName("button2").GetComponent<BoxCollider>();
		eventNavigation = objlist.FindByName("node0");

		revengeUnlock = objlist.FindByName("list1").AddComponent<UIRestrictionFeatureFilter>();
		revengeCollider = objlist.FindByName("button1").GetComponent<BoxCollider>();
		revengeNavigation = objlist.FindByName("node1");
	}

	/// <summary>
	/// When locked, the filter is switched on and the collider off, so a locked tab shows its lock
	/// state and ignores touches.
	/// </summary>
	private void UnlockEventTab(bool isUnlock)
	{
		eventUnlock.SetActive(3276853u, !isUnlock);
		eventCollider.enabled = isUnlock;
	}

	private void UnlockRevengeTab(bool isUnlock)
	{
		revengeUnlock.SetActive(3276853u, !isUnlock);
		revengeCollider.enabled = isUnlock;
	}

	public eTab ActiveTab { get; private set; }
	/// <summary>
	/// ActiveTab is only updated when a PushTab handler is attached.
	/// </summary>
	private void OnPushTab(eTab tab)
	{
		if (PushTab != null)
		{
			ActiveTab = tab;
			PushTab(tab);
		}
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name) {
		case "text0":
			obj.obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(86564u);
			break;
		case "grid1":
			this.grid = obj.obj.GetComponent<UIGrid>();
			// Existing children of the grid are removed at wiring time, so only banners created in
			// UpdateBanner end up in it.
			GameObjectExtensions.DestroyAllChildren(this.grid.gameObject);
			break;
		case "tween0":
			Tweens.Add(eAnimation.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			Tweens[eAnimation.OPEN].AttachTweenObserver();
			break;
		case "tween1":
			Tweens.Add(eAnimation.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			Tweens[eAnimation.CLOSE].AttachTweenObserver();
			break;
		case "scrollview":
			this.bannerScrollView = obj.obj.GetComponent<UIScrollView>();
			break;
		case "sprite0":
			this.bgSprite = obj.obj.GetComponent<UI2DSprite>();
			break;
		case "list0":
			SetupTab(obj.obj.GetComponent<Art_GameObjectList>());
			break;
		case "list1":
			this.ticketCountLabel = obj.GetComponent<Art_GameObjectList>()
				.FindByName("text0")
				.GetComponent<UILabel>();
			break;
		case "list2":
			this.elementDisplay = new UIElementDisplay(obj.GetComponent<Art_GameObjectList>());
			break;
		}
	}

	GameObject bannerPrefab;
	/// <summary>
	/// The prefab is loaded once and cached in bannerPrefab. Each call makes a new unparented copy
	/// with a fresh banner component, and the caller parents it.
	/// </summary>
	QuestAreaRevengeBannerComponent GenerateBanner()
	{
		if (bannerPrefab == null)
		{
			bannerPrefab = Resources.Load(QuestAreaRevengeBannerComponent.PrefabPath) as GameObject;
		}

		var go = Instantiate<GameObject>(bannerPrefab);

		return go.AddComponent<QuestAreaRevengeBannerComponent>();
	}

	/// <summary>
	/// Keeps one marker node per area type from "list2"; Setup hides them all, then shows the node
	/// for each type found in the list. Area types with no node are skipped, and a repeated type
	/// shows the same node again.
	/// </summary>
	private class UIElementDisplay
	{
		private Dictionary<AreaData.eAreaType, GameObject> elements = new Dictionary<AreaData.eAreaType, GameObject>();

		public UIElementDisplay(Art_GameObjectList objList)
		{
			elements.Add(AreaData.eAreaType.Scenario1, objList.FindByName("node0"));
			elements.Add(AreaData.eAreaType.Scenario2, objList.FindByName("node1"));
			elements.Add(AreaData.eAreaType.Revenge1, objList.FindByName("node2"));
			elements.Add(AreaData.eAreaType.Event1, objList.FindByName("node3"));
			elements.Add(AreaData.eAreaType.Event2, objList.FindByName("node4"));
			elements.Add(AreaData.eAreaType.Event3, objList.FindByName("node5"));
		}

		public void Setup(List<QuestListController.AreaInfo> activeAreaList)
		{
			foreach (GameObject obj in elements.Values)
			{
				obj.SetActive(false);
			}

			for (int i = 0; i < activeAreaList.Count; i++)
			{
				var info = activeAreaList[i];

				if (elements.ContainsKey(info.Master.area_type_show))
				{
					elements[info.Master.area_type_show].SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Comparator for List.Sort: areas with no entry in ActiveAreaInfos, or not IsActive, sort
	/// after active ones. Two active areas that are both not at their clear limit sort by sortOrder
	/// descending: with a=5 and b=3, 3.CompareTo(5) is -1, so a comes first. Any other pair of
	/// active areas sorts by SortTime ascending.
	/// </summary>
	int EventSort(QuestListController.AreaInfo a, QuestListController.AreaInfo b)
	{
		LANRIVEX.Api.ActiveMasterArea aMasterArea = null;
		LANRIVEX.Api.ActiveMasterArea bMasterArea = null;

		if (G.UserInfo.ActiveAreaInfos.ContainsKey(a.Master.areaId))
		{
			aMasterArea = G.UserInfo.ActiveAreaInfos[a.Master.areaId];
		}

		if (G.UserInfo.ActiveAreaInfos.ContainsKey(b.Master.areaId))
		{
			bMasterArea = G.UserInfo.ActiveAreaInfos[b.Master.areaId];
		}

		bool aActive = aMasterArea != null && aMasterArea.IsActive;
		bool bActive = bMasterArea != null && bMasterArea.IsActive;

		if (!aActive && !bActive)
		{
			return 0;
		}
		if (!aActive)
		{
			return 1;
		}
		if (!bActive)
		{
			return -1;
		}
		if (aMasterArea.IsActive && !aMasterArea.IsClearLimit &&
			bMasterArea.IsActive && !bMasterArea.IsClearLimit)
		{
			return b.Master.sortOrder.CompareTo(a.Master.sortOrder);
		}

		return aMasterArea.SortTime.CompareTo(bMasterArea.SortTime);
	}

	/// <summary>
	/// Sorts the caller's list in place. Banners are built in a coroutine, so they do not exist yet
	/// when this returns.
	/// </summary>
	public void Setup(List<QuestListController.AreaInfo> activeAreaList)
	{
		UnlockEventTab(G.RestrictionFeature.IsUnlockStageSelectFeature);
		// The "#,0" format adds group separators, so 1234 shows as "1,234" in an English culture.
		ticketCountLabel.text = G.StackedItemInventory.GetCount(Constants.STACKED_ITEM_MASTER_ID_EVENT_TICKET_REVENGE_TICKET).ToString("#,0");
		elementDisplay.Setup(activeAreaList);

		// Navigation shows only when the ON flag is set and the OFF flag is not.
		if (G.RestrictionFeature.IsUnlockEventNavigationON
			&& !G.RestrictionFeature.IsUnlockEventNavigationOFF)
		{
			eventNavigation.SetActive(true);
		}
		else
		{
			eventNavigation.SetActive(false);
		}

		activeAreaList.Sort(EventSort);
		StartCoroutine(UpdateBanner(activeAreaList));
	}

	public void Open(System.Action OnComplete = null)
	{
		Play(eAnimation.OPEN, OnComplete);
	}

	public void Close(System.Action OnComplete = null)
	{
		Play(eAnimation.CLOSE, OnComplete);
	}

	/// <summary>
	/// Does nothing if the tween is missing, and OnComplete is then never called. Opening resets
	/// the selected tab to Revenge before the tween plays.
	/// </summary>
	private void Play(eAnimation type, System.Action OnComplete = null)
	{
		if (!Tweens.ContainsKey(type)) return;

		if (type == eAnimation.OPEN)
		{
			tabControl.SetDefaultTab((int)eTab.Revenge);
		}

		Tweens[type].Play(OnComplete);
	}

	private IEnumerator UpdateBanner(List<QuestListController.AreaInfo> activeAreaList)
	{
		// Waits for the end of the frame before touching the grid.
		yield return new WaitForEndOfFrame();
		grid.gameObject.SetActive(true);

		// Old banners are destroyed and the list is cleared, so repeated Setup calls do not stack
		// banners.
		GameObjectExtensions.DestroyAllChildren(grid.gameObject);
		banners.Clear();
		for (int i = 0; i < activeAreaList.Count; ++i)
		{
			var info = activeAreaList[i];

			var banner = GenerateBanner();
			banner.transform.SetParentAndReset(grid.transform);
			banner.PushBanner = clickSelectedArea;
			banners.Add(banner);

			// The second argument is true only for the area whose id is 62.
			banner.Setup(info, info.Master.areaId == 62);

			// The background follows the first area in sorted order; with an empty list it stays
			// unchanged.
			if (i == 0)
			{
				bgSprite.sprite2D = G.dataloadManager.LoadAsAreaImage(info.Master.area_model_id);
			}
		}

		bannerScrollView.ResetPosition();
		grid.enabled = true;
		// Reposition waits one more frame so the new children are in place before the grid lays
		// them out.
		yield return new WaitForEndOfFrame();
		grid.Reposition();
	}
}
