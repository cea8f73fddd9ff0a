/*
 * Builds the event area-select panel: tabs that forward presses, growth-quest shortcut buttons and
 * a scrolling grid of area banners. Setup applies feature locks, sorts the given list and starts a
 * coroutine that rebuilds the grid, diverting the three growth area types into the shortcut
 * buttons instead of banners. Banner taps and growth-button presses both end at OnSelectedArea,
 * and Open and Close play tweens registered during child setup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestAreaSelectEventComponent : GameObjectListComponentBase, QuestAreaSelectSwitchInterface 
{
	#region Animation
	public enum eTab
	{
		Scenario,
		Revenge,
		Event,
	}

	public enum eAnimation : byte
	{
		OPEN,
		CLOSE,
	}

	public enum eGrowthButton
	{
		PowerUp,
		Evolve,
		Gold,
	}

	private Dictionary<eAnimation, Art_UIPlayTweens> Tweens = new Dictionary<eAnimation, Art_UIPlayTweens>();
	#endregion

	#region Member Variable
	private UI2DSprite bgSprite { get; set; }
	private UIScrollView bannerScrollView { get; set;}
	private List<QuestAreaEventBannerComponent> banners = new List<QuestAreaEventBannerComponent>();
	private UIGrid grid { get; set; }
	/// <summary>
	/// Bound of the tab loop; each index from 0 to 2 is looked up in TabItems, so it cannot exceed
	/// that map's entries.
	/// </summary>
	private readonly int TAB_NUM = 3;
	private UITabControl tabControl { get; set; }
	public System.Action<eTab> PushTab;
	private UIRestrictionFeatureFilter eventUnlock = null;
	private BoxCollider eventCollider = null;
	private UIRestrictionFeatureFilter revengeUnlock = null;
	private BoxCollider revengeCollider = null;
	private GameObject eventNavigation = null;
	private GameObject revengeNavigation = null;
	private GameObject growthNavigation = null;
	// 成長クエストのボタン
	private Dictionary<eGrowthButton, UIButton>					growthButtons = new Dictionary<eGrowthButton, UIButton>();
	// Tab.
	private Dictionary<int, eTab> TabItems = new Dictionary<int, eTab>()
	{
		{0, eTab.Scenario},
		{1, eTab.Revenge},
		{2, eTab.Event	}
	};
	// 成長クエストのチラチラボタン
	private Dictionary<eGrowthButton, QuestListController.AreaInfo>	growthAreaInfo = new Dictionary<eGrowthButton, QuestListController.AreaInfo>();
	// 成長クエストのチラチラボタンのリマインド型吹き出し
	private GameObject	growthBalloonRoot;
	private UILabel		growthBalloonLabel;
	#endregion

	#region GameObjectListComponent
	protected override void Awake()
	{
		base.Awake();
	}

	public System.Action<QuestListController.AreaInfo> OnSelectedArea { private get; set; }
	private void clickSelectedArea(QuestListController.AreaInfo info)
	{
		if(OnSelectedArea != null)
			OnSelectedArea(info);
	}

	private void SetupTab(Art_GameObjectList objlist)
	{
		tabControl = new UITabControl();

		for(int i=0; i < TAB_NUM; i++)
		{
			// The callback's index is mapped through TabItems, so index 2 becomes eTab.Event.
			tabControl.AddTab(objlist.FindByName("button"+i), (index) => 
			{
				OnPushTab(TabItems[index]);
			});	
		}

		// The event and revenge tabs each get a restriction filter on their list child plus the
		// collider of their button, and the Unlock methods toggle the two together.
		eventUnlock = objlist.FindByName("list0").AddComponent<UIRestrictionFeatureFilter>();
		eventCollider = objlist.FindByName("button2").GetComponent<BoxCollider>();
		eventNavigation = objlist.FindByName("node0");

		revengeUnlock = objlist.FindByName("list1").AddComponent<UIRestrictionFeatureFilter>();
		revengeCollider = objlist.FindByName("button1").GetComponent<BoxCollider>();
		revengeNavigation = objlist.FindByName("node1");
	}

	private void UnlockEventTab(bool isUnlock)
	{
		// When locked, the restriction filter shows and the collider is disabled so taps on the
		// tab are ignored; unlocking does the reverse.
		eventUnlock.SetActive(3276853, !isUnlock);
		eventCollider.enabled = isUnlock;
	}

	private void UnlockRevengeTab(bool isUnlock)
	{
		revengeUnlock.SetActive(3276860, !isUnlock);
		revengeCollider.enabled = isUnlock;
	}

	public eTab ActiveTab
	{
		get; private set;
	}

	/// <summary>
	/// ActiveTab only changes when a PushTab listener exists, so without one a press leaves it
	/// untouched.
	/// </summary>
	private void OnPushTab(eTab tab)
	{
		if(PushTab != null)
		{
			ActiveTab = tab;
			PushTab(ActiveTab);
		}
	}

	/// <summary>
	/// 成長クエストUI関連のセットアップ
	/// </summary>
	private void SetupGrowthAreaButton(Art_GameObjectList objlist)
	{
		eGrowthButton[] Grobth = new eGrowthButton[]
		{
			eGrowthButton.PowerUp,
			eGrowthButton.Evolve,
			eGrowthButton.Gold 
		};

		for (int i = 0; i < Grobth.Length; ++i)
		{
			var button = objlist.FindByName("button" + i).GetComponent<UIButton>();
			// Copied into a loop-local so each click closure captures its own button type;
			// button0, button1 and button2 map to PowerUp, Evolve and Gold.
			eGrowthButton buttonType = Grobth[i];
			EventDelegate.Add(button.onClick, () =>
			{
				PushGrowthAreaButton(buttonType);
			});
			
			growthButtons.Add(buttonType, button);
		}
		growthNavigation = objlist.FindByName("node0");
		
		var balloonObjlist = objlist.FindByName("list0").GetComponent<Art_GameObjectList>();
		growthBalloonRoot = balloonObjlist.gameObject;
		growthBalloonLabel = balloonObjlist.FindByName("text0").GetComponent<UILabel>();
		growthBalloonRoot.SetActive(false);	// デフォルトでは吹き出しは出さない
	}

	/// <summary>
	/// Tickの結果に応じて成長クエストボタンの有効状態を変更する
	/// </summary>
	private void UpdateGrowthButtonEnable()
	{
		foreach (var growthButton in growthButtons)
		{
			// A button is enabled only when the last rebuild found an area of its growth type.
			growthButton.Value.isEnabled = growthAreaInfo.ContainsKey(growthButton.Key);
		}
	}

	/// <summary>
	/// 成長クエストボタン押下
	/// </summary>
	private void PushGrowthAreaButton(eGrowthButton type)
	{
		if (growthAreaInfo.ContainsKey(type))
			OnSelectedArea(growthAreaInfo[type]);
	}

	/// <summary>
	/// 成長クエストボタンのセールキャンペーンガイダンス更新
	/// </summary>
	private void RefrehGrowthCampaignBalloon()
	{
		bool isActiveBalloon = false;
		string nameMessage = string.Empty;
		string discountMessage = string.Empty;
		
		// Each discounted growth area adds its name, joined by "/", while only the first campaign
		// text found is kept. With PowerUp and Gold both discounted, the label reads both names
		// slash-joined, a space, then one discount text. With no discounts, the balloon hides.
		foreach (var areaInfo in growthAreaInfo)
		{
			var sale = G.CampaignModel.GetStaminaDiscountCampaignInfo(areaInfo.Value.Master.areaId);
			if (null != sale)
			{
				isActiveBalloon = true;
				if (string.IsNullOrEmpty(discountMessage))
					discountMessage = sale.GetCampaignText();

				if (!string.IsNullOrEmpty(nameMessage))
					nameMessage += "/";
				nameMessage += areaInfo.Value.Master.name;
			}
		}

		growthBalloonRoot.SetActive(isActiveBalloon);
		growthBalloonLabel.text = nameMessage + " " + discountMessage;
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch(obj.name)
		{
		case "text0":
			obj.obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(86559);//緊急クエスト
			break;
		case "grid1":	
			grid = obj.obj.GetComponent<UIGrid>();
			// Existing grid children are destroyed at setup; UpdateBanner does the same before
			// each rebuild.
			grid.gameObject.DestroyAllChildren();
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
			bannerScrollView = obj.obj.GetComponent<UIScrollView>();
			break;
		case "sprite0":
			bgSprite = obj.obj.GetComponent<UI2DSprite>();
			break;
		case "list0":
			SetupTab(obj.obj.GetComponent<Art_GameObjectList>());
			break;
		case "list1":
			SetupGrowthAreaButton(obj.obj.GetComponent<Art_GameObjectList>());
			break;
		}
	}
	#endregion

	#region PrivateMethod
	private GameObject bannerPrefab { get; set; }
	/// <summary>
	/// The prefab is loaded once and cached; each call instantiates a new copy and adds the banner
	/// component to it.
	/// </summary>
	private QuestAreaEventBannerComponent GenerateBanner()
	{
		if(bannerPrefab == null)
			bannerPrefab = Resources.Load(QuestAreaEventBannerComponent.PrefabPath) as GameObject;
		
		GameObject obj = GameObject.Instantiate(bannerPrefab) as GameObject;
		return obj.AddComponent<QuestAreaEventBannerComponent>();
	}

	/// <summary>
	/// Areas without an active entry sort after active ones and tie with each other. Two active,
	/// non-clear-limited areas sort by descending sortOrder: for 5 against 3, 3.CompareTo(5) is -1,
	/// so the 5 comes first. Any other active pair sorts by ascending SortTime.
	/// </summary>
	private int EventSort(QuestListController.AreaInfo a, QuestListController.AreaInfo b)
	{
		LANRIVEX.Api.ActiveMasterArea areaA = null;
		LANRIVEX.Api.ActiveMasterArea areaB = null;
		
		if(G.UserInfo.ActiveAreaInfos.ContainsKey(a.Master.areaId))
			areaA = G.UserInfo.ActiveAreaInfos[a.Master.areaId];
		
		if(G.UserInfo.ActiveAreaInfos.ContainsKey(b.Master.areaId))
			areaB = G.UserInfo.ActiveAreaInfos[b.Master.areaId];
		
		bool aActive = areaA != null && areaA.IsActive;
		bool bActive = areaB != null && areaB.IsActive;
		
		if(!aActive && !bActive)
		{
			return 0;
		}
		else if(!aActive)
		{
			return 1;
		}
		else if(!bActive)
		{
			return -1;
		}
		// 公開中の通常エリア
		else if(areaA.IsActive && !areaA.IsClearLimit && areaB.IsActive && !areaB.IsClearLimit)
		{	
			return b.Master.sortOrder
				.CompareTo(
							 a.Master.sortOrder);
		}
		else
		{
			return areaA.SortTime.CompareTo(areaB.SortTime);
		}
	}
	#endregion
	
	#region PublicMethod
	/// <summary>
	/// 選択可能なエリアの配列をもとにUIを構築する
	/// </summary>
	/// <param name="activeAreaList">選択可能なエリアの配列</param>
	public void Setup(List<QuestListController.AreaInfo> activeAreaList)
	{
		UnlockEventTab(G.RestrictionFeature.IsUnlockStageSelectFeature);
		UnlockRevengeTab(G.RestrictionFeature.IsUnlockRevengeBoss);

		if (G.RestrictionFeature.IsUnlockEventNavigationON && !G.RestrictionFeature.IsUnlockEventNavigationOFF)
		{
			growthNavigation.SetActive(true);
		}
		else
		{
			growthNavigation.SetActive(false);
		}

		// Sorts the caller's list in place before the coroutine reads it.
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
	/// When the tween is missing this returns early and OnComplete is never invoked; opening also
	/// resets the tab control to the Event tab.
	/// </summary>
	private void Play(eAnimation type, System.Action OnComplete = null)
	{
		if(!Tweens.ContainsKey(type))
			return;

		// Open.
		if(type == eAnimation.OPEN)
			tabControl.SetDefaultTab((int)eTab.Event);

		Tweens[type].Play(OnComplete);
	}

	/// <summary>
	/// エリア情報をしたがってバナーを作り直す.
	/// </summary>
	private IEnumerator UpdateBanner(List<QuestListController.AreaInfo> activeAreaList)
	{
		// Waits for the end of the frame before touching the grid; banners and growth entries are
		// then cleared so each rebuild starts empty.
		yield return new WaitForEndOfFrame();

		grid.gameObject.SetActive(true);
		grid.gameObject.DestroyAllChildren();
		
		banners.Clear();
		growthAreaInfo.Clear();
		
		for(int i = 0 ; i < activeAreaList.Count; i++)
		{
			var info = activeAreaList[i];
			// growthUI表示
			if (info.Master.area_type_show == LANRIVEX.Tables.AreaData.eAreaType.GROWTH_POWERUP)
			{
				// Dictionary.Add throws on a duplicate key, so the list may hold at most one area
				// per growth type.
				growthAreaInfo.Add(eGrowthButton.PowerUp, info);
				continue;
			}
			else if (info.Master.area_type_show == LANRIVEX.Tables.AreaData.eAreaType.GROWTH_EVOLVE)
			{
				growthAreaInfo.Add(eGrowthButton.Evolve, info);
				continue;
			}
			else if (info.Master.area_type_show == LANRIVEX.Tables.AreaData.eAreaType.GROWTH_GOLD)
			{
				growthAreaInfo.Add(eGrowthButton.Gold, info);
				continue;
			}
			
			var bannerComponent = GenerateBanner();
			bannerComponent.transform.SetParentAndReset(grid.transform);
			bannerComponent.PushBanner = clickSelectedArea;
			
			banners.Add(bannerComponent);
			
			// Only area 62 gets the navigation flag.
			bannerComponent.Setup(info,info.Master.areaId == 62); //62 kidou 
			
			// The background follows the first sorted entry only when that entry is a regular
			// area; if index 0 is a growth area, the background stays as it was.
			if(i == 0)
				bgSprite.sprite2D = G.dataloadManager.LoadAsAreaImage(info.Master.area_model_id);
		}
		
		RefrehGrowthCampaignBalloon();
		bannerScrollView.ResetPosition();
		UpdateGrowthButtonEnable();
		
		grid.enabled = true;
		
		// A second end-of-frame wait comes before Reposition, after the grid has been re-enabled
		// with its new children.
		yield return new WaitForEndOfFrame();
		grid.Reposition();
	}
	#endregion
}
