/*
 * Drives the main-scenario quest area screen, which shows either an episode route of banners or a
 * flat list of area banners, plus tabs and a floating carrot indicator. The base class hands in
 * named child objects, and SetupByGameObjectData wires the matching widgets. Setup must run after
 * that, because it reads those widgets, chooses the view mode and starts the rebuild coroutine for
 * that mode. The change-view button flips the mode, and Open and Close play tweens. While the
 * episode view is active, LateUpdate moves the carrot indicator between the top and bottom anchors
 * as the list scrolls.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Tables;
using LANRIVEX.Task;

public interface QuestAreaSelectSwitchInterface
{
	void Open( Action OnComplete = null );
	void Close( Action OnComplete = null );
}

public class QuestAreaSelectMainScenarioComponent : GameObjectListComponentBase, QuestAreaSelectSwitchInterface
{
	#region Resource
	private const string episodeBannerPrefabName = "UI/Common/Component/pre_Grp_mainRouteBanner";
	#endregion Resource

	public Action PushChangeView;

	public enum eAnimation : byte
	{
		OPEN = 0x00,
		CLOSE,
	}
	/// <summary>
	/// Filled only by the "tween0" and "tween1" objects, and Play silently skips any animation
	/// without an entry.
	/// </summary>
	private Dictionary<eAnimation, Art_UIPlayTweens> Tweens = new Dictionary<eAnimation, Art_UIPlayTweens>();

	// ハコ
	private UIButton changeViewButton;
	private UISprite changeViewSprite;
	private UI2DSprite bgSprite;

	// ルート
	private GameObject routeNode;
	private UIScrollView bannerScrollView;
	private UIGrid episodeGrid;
	private UIGrid listGrid;
	private GameObject topNode;
	private GameObject bottomNode;
	private QuestSweetsCarrotComponent carrotComponent = null;

	// タブ
	private UITabControl tabControl;
	public Action<eTab> PushTab;
	public eTab ActiveTab { get; private set; }

	private readonly int TAB_NUM = 3;
	/// <summary>
	/// Maps a tab button's index, as passed back by UITabControl, to the tab value reported through
	/// PushTab.
	/// </summary>
	private Dictionary<int, eTab> TabItems = new Dictionary<int, eTab>
		{
			{ 0, eTab.Scenario },
			{ 1, eTab.Revenge },
			{ 2, eTab.Event },
		};

	// Feature
	private UIRestrictionFeatureFilter eventUnlock;
	private BoxCollider eventCollider;
	private UIRestrictionFeatureFilter revengeUnlock;
	private BoxCollider revengeCollider;
	private GameObject eventNavigation;
	private GameObject revengeNavigation;
	/// <summary>
	/// Raised when an unlocked banner in either view is pressed.
	/// </summary>
	public Action<QuestListController.AreaInfo> OnSelectedArea { get; set; }

	private void clickSelectedArea( QuestListController.AreaInfo info )
	{
		if( OnSelectedArea != null )
		{
			OnSelectedArea( info );
		}
	}

	// Episode
	private GameObject episodeBannerPrefab;
	private List<QuestMainRouteBannerComponent> episodeBanners = new List<QuestMainRouteBannerComponent>();

	// List
	private GameObject listBannerPrefab;
	private List<QuestMainBossBannerComponent> listBanners = new List<QuestMainBossBannerComponent>();

	private List<QuestListController.AreaInfo> activeAreas = null;
	private bool isForceListView = false;

	// ご褒美
	private UIManager uiManager = new UIManager();
	/// <summary>
	/// Handle of the carrot UI group returned by uiManager.addGroup, and 0 until Setup has created
	/// it.
	/// </summary>
	private ushort sweetsCarrot = 0;
	private EpisodeData carrot = null;
	private QuestMainRouteBannerComponent carrotBanner = null;

	/// <summary>
	/// Scroll fraction of the carrot's episode banner, compared with the vertical scrollbar value
	/// in LateUpdate.
	/// </summary>
	private float carrotBannerPos = 0;

	private eViewMode view = eViewMode.Episode;

	/// <summary>
	/// Stays false while UpdateEpisode rebuilds the grid, so LateUpdate does not place the
	/// indicator against stale banners.
	/// </summary>
	private bool isInitialize = false;

	public QuestAreaSelectMainScenarioComponent()
	{
	}
	protected override void Awake()
	{
		//他画面から画面遷移してくるため初期化は必要
		base.Awake();
	}

	public enum eViewMode : byte
	{
		List = 0,
		Episode,
	}

	public enum eTab : int
	{
		Scenario = 0,
		Revenge,
		Event,
	}


	/// <summary>
	/// Registers button0 to button2 as tabs, with the index mapped through TabItems, then keeps the
	/// lock filter, collider and navigation node for the event and revenge tabs.
	/// </summary>
	private void SetupTab( Art_GameObjectList objlist )
	{
		tabControl = new UITabControl();
		for( int index = 0; index < TAB_NUM; index++ )
		{
			//	Tab Controllerへの追加処理
			tabControl.AddTab( objlist.FindByName( "button" + index ), ( n ) => OnPushTab( TabItems[n] ) );
		}

		eventUnlock = objlist.FindByName( "list0" ).AddComponent<UIRestrictionFeatureFilter>();
		eventCollider = objlist.FindByName( "button2" ).GetComponent<BoxCollider>();
		eventNavigation = objlist.FindByName( "node0" );

		revengeUnlock = objlist.FindByName( "list1" ).AddComponent<UIRestrictionFeatureFilter>();
		revengeCollider = objlist.FindByName( "button1" ).GetComponent<BoxCollider>();
		revengeNavigation = objlist.FindByName( "node1" );
	}

	/// <summary>
	/// While the tab is locked, the restriction filter is shown and the button collider is
	/// disabled, so the tab cannot be pressed.
	/// </summary>
	private void UnlockEventTab( bool isUnlock )
	{
		eventUnlock.SetActive( 3276853u, !isUnlock );
		eventCollider.enabled = isUnlock;
	}

	private void UnlockRevengeTab( bool isUnlock )
	{
		revengeUnlock.SetActive( 3276860u, !isUnlock );
		revengeCollider.enabled = isUnlock;
	}

	/// <summary>
	/// ActiveTab changes only when PushTab has a subscriber, so without one a press leaves it
	/// unchanged.
	/// </summary>
	private void OnPushTab( eTab tab )
	{
		if( PushTab != null )
		{
			ActiveTab = tab;
			PushTab( tab );
		}
	}

	/// <summary>
	/// Each object is matched by its name, and unknown names are ignored.
	/// </summary>
	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		switch( obj.name )
		{
			case "button0":
				changeViewButton = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add( changeViewButton.onClick, OnPushChangeView );
				break;

			case "icon0":
				changeViewSprite = obj.obj.GetComponent<UISprite>();
				break;

			case "text0":
				obj.obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString( 86557 );
				break;

			case "list0":
				obj.obj.SetActive( false );
				break;

			case "grid0":
				episodeGrid = obj.obj.GetComponent<UIGrid>();
				// Any children already under the grid are removed so that it holds only generated
				// banners.
				episodeGrid.gameObject.DestroyAllChildren();
				break;

			case "grid1":
				listGrid = obj.obj.GetComponent<UIGrid>();
				listGrid.gameObject.DestroyAllChildren();
				break;

			case "tween0":
				Tweens.Add( eAnimation.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>() );
				Tweens[eAnimation.OPEN].AttachTweenObserver();
				break;

			case "tween1":
				Tweens.Add( eAnimation.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>() );
				Tweens[eAnimation.CLOSE].AttachTweenObserver();
				break;

			case "scrollview":
				bannerScrollView = obj.obj.GetComponent<UIScrollView>();
				break;
			case "pos0":
				topNode = obj.obj;
				break;

			case "pos1":
				bottomNode = obj.obj;
				break;

			case "sprite0":
				bgSprite = obj.obj.GetComponent<UI2DSprite>();
				break;

			case "node0":
				routeNode = obj.obj;
				break;

			case "list1":
				var art = obj.obj.GetComponent<Art_GameObjectList>();
				SetupTab( art );
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// The prefab is loaded once and cached, and every call creates a new instance with a new
	/// banner component.
	/// </summary>
	private QuestMainBossBannerComponent GenerateList()
	{
		if( listBannerPrefab == null )
		{
			listBannerPrefab = Resources.Load( QuestMainBossBannerComponent.PrefabPath ) as GameObject;
		}
		GameObject go = GameObject.Instantiate( listBannerPrefab ) as GameObject;
		return go.AddComponent<QuestMainBossBannerComponent>();
	}
	private QuestMainRouteBannerComponent GenerateEpisode()
	{
		if( episodeBannerPrefab == null )
		{
			episodeBannerPrefab = Resources.Load( episodeBannerPrefabName ) as GameObject;
		}
		GameObject go = GameObject.Instantiate( episodeBannerPrefab ) as GameObject;
		return go.AddComponent<QuestMainRouteBannerComponent>();
	}
	/// <summary>
	/// The button label names the other view, the one that a press would switch to.
	/// </summary>
	private void SetChangeViewButton()
	{
		if( view == eViewMode.Episode )
		{
			changeViewSprite.spriteName = "txt_mallWideDetail_questChangeView-bossList";
		}
		else
		{
			changeViewSprite.spriteName = "txt_mallWideDetail_questChangeView-episodeRoute";
		}
	}

	//---------------------------------------------
	//------ 画面系処理 Setup Forceを含めた切り替え表示 Open Close
	//---------------------------------------------
	public void Setup( List<QuestListController.AreaInfo> activeAreaList, bool forceListView )
	{
		// Both rebuild coroutines are later given this stored list.
		activeAreas = activeAreaList;
		// A forced list view hides the toggle button, so the user cannot leave list mode.
		if( forceListView )
		{
			isForceListView = true;
			changeViewButton.gameObject.SetActive( false );
			view = eViewMode.List;
		}
		else
		{
			view = QuestTask.MainScenarioViewMode();
		}

		// The background uses the area of the user's current episode and is left unchanged if
		// either lookup returns null.
		var master = EpisodeData.Get( G.UserInfo.CurrentEpisodeID );
		if( master != null )
		{
			var area = AreaData.Get( master.area_id );
			if( area != null )
			{
				bgSprite.sprite2D = G.dataloadManager.LoadAsAreaImage( area.area_model_id );
			}
		}

		UnlockEventTab( G.RestrictionFeature.IsUnlockStageSelectFeature );
		UnlockRevengeTab( G.RestrictionFeature.IsUnlockRevengeBoss );

		// Each call to Setup adds a new carrot group under topNode. It starts hidden, and
		// LateUpdate shows it only once a carrot banner exists.
		sweetsCarrot = uiManager.addGroup( "UI/Common/Component/pre_Grp_sweetsCarrot", topNode.transform );
		carrotComponent = uiManager.getGameObject( sweetsCarrot ).AddComponent<QuestSweetsCarrotComponent>();
		carrotComponent.gameObject.SetActive( false );

		// Navigation shows only when the ON flag is set and the OFF flag is not.
		if( G.RestrictionFeature.IsUnlockEventNavigationON && !G.RestrictionFeature.IsUnlockEventNavigationOFF )
		{
			eventNavigation.SetActive( true );
		}
		else
		{
			eventNavigation.SetActive( false );
		}

		
		SetChangeViewButton();
		ChangeView( activeAreas );
	}

	// ビュー操作
	private void OnPushChangeView()
	{
		// Leaving the episode view hides the carrot, because LateUpdate stops managing it in list
		// mode and it would otherwise stay where it was.
		if( view == eViewMode.Episode )
		{
			view = eViewMode.List;
			if( carrotComponent != null )
			{
				carrotComponent.gameObject.SetActive( false );
			}
		}
		else
		{
			view = eViewMode.Episode;
		}
		// Stores the choice, which Setup reads back through MainScenarioViewMode when the view is
		// not forced.
		QuestTask.SetMainScenarioViewMode( view );
		SetChangeViewButton();
		ChangeView( activeAreas );
	}

	public void Open( Action OnComplete = null )
	{
		Play( eAnimation.OPEN, OnComplete );
	}
	public void Close( Action OnComplete = null )
	{
		Play( eAnimation.CLOSE, OnComplete );
	}
	private void Play( eAnimation type, Action OnComplete = null )
	{
		if( !Tweens.ContainsKey( type ) )
		{
			return;
		}
		if( type == eAnimation.OPEN )
		{
			// Every open resets the tab control to index 0, the Scenario tab.
			tabControl.SetDefaultTab(0); // オープン時は常に初期化する
		}
		Tweens[type].Play( () => 
			{ 
				// After the close tween, the carrot group is removed and its banner reference
				// cleared.
				if( type == eAnimation.CLOSE && sweetsCarrot != 0 )
				{
					carrotBanner = null;
					uiManager.remove( sweetsCarrot );
				}

				if( OnComplete != null ) 
				{ 
					OnComplete(); 
				} 
			} );
	}
	//---------------------------------------------
	//------ 一覧表示更新
	//---------------------------------------------
	public void ChangeView( List<QuestListController.AreaInfo> activeAreaList )
	{
		if( view == eViewMode.Episode )
		{
			StartCoroutine( UpdateEpisode( activeAreas ) );
		}
		else
		{
			StartCoroutine( UpdateList( activeAreas ) );
		}
	}
	//---------------------------------------------
	//------ 一覧更新
	//---------------------------------------------

	void LateUpdate()
	{
		// Runs only in the episode view and only after UpdateEpisode has finished laying out the
		// grid.
		if( view == eViewMode.List )
		{
			return;
		}

		if( !isInitialize )
		{
			return;
		}

		if( carrotBanner != null )
		{
			if( carrotBanner.IsListShowCarrot ) // リストに表示されているのか 座標に対して１を超えていないか
			{
				// Example with carrotBannerPos at 0.47: a scrollbar value of 0.6 pins the
				// indicator under topNode, and 0.3 pins it under bottomNode.
				if( bannerScrollView.verticalScrollBar.value > carrotBannerPos )
				{
					carrotComponent.gameObject.SetActive( true );
					carrotComponent.Setup( carrot );
					carrotComponent.SetTopNode();
					carrotComponent.gameObject.transform.SetParentAndReset( topNode.transform );
				}
				else
				{
					carrotComponent.gameObject.SetActive( true );
					carrotComponent.Setup( carrot );
					carrotComponent.SetBottomNode();
					carrotComponent.gameObject.transform.SetParentAndReset( bottomNode.transform );
				}
			}
			else
			{
				carrotComponent.gameObject.SetActive( false );
			}
		}
	}
	/// <summary>
	/// The result starts as true and is set to false by any stage not CLEARED, so an empty stage
	/// group counts as all clear.
	/// </summary>
	private bool IsAllClear( byte areaid, eSTAGE_DIFFICULTY difficulty )
	{
		var stages = StageData.GetGroupStages( areaid, difficulty );
		bool ret = true;

		foreach( var item in stages )
		{
			var info = new QuestListController.StageInfo( item );
			if( info.status != eSTAGE_USERSTATUS.CLEARED )
			{
				ret = false;
			}
		}
		return ret;
	}

	private IEnumerator UpdateEpisode( List<QuestListController.AreaInfo> activeAreaList )
	{
		isInitialize = false;
		if( carrotBanner != null )
		{
			carrotBanner.IsInitialize = false;
		}
		routeNode.SetActive( true );
		yield return new WaitForEndOfFrame();

		episodeGrid.gameObject.SetActive( true );
		episodeGrid.gameObject.DestroyAllChildren();
		episodeBanners.Clear();
		listGrid.gameObject.SetActive( false );

		// 期間限定バナーの設定
		var events = EpisodeData.GetAscs();
		carrot = null;

		// Picks the first episode, in the order GetAscs returns them, that is not before the
		// current one, has IsBalloonCheck set, lies in an active area and still has an uncleared
		// stage.
		foreach( var item in events )
		{
			if( item.episode_id < G.UserInfo.CurrentEpisodeID ) // 今まで進んでいない
			{
				continue;
			}
			if( !item.IsBalloonCheck )
			{
				continue;
			}
			var match = activeAreaList.Find( tmp => tmp.Master.areaId == item.area_id );
			if( match == null )
			{
				continue;
			}
			if( IsAllClear( item.area_id, item.stage_difficulty ) )
			{
				continue;
			}
			carrot = item;
			break;
		}

		// Both indices are stored as position plus one, so 0 means the episode was not found.
		var currentEpisodeIndex = 0;
		var carrotEpisodeIndex = 0;
		for( int i = 0 ; i < G.episodeDataHolder.Count ; i++ )
		{
			var episode = G.episodeDataHolder[i];
			var banner = GenerateEpisode();
			banner.transform.SetParentAndReset( episodeGrid.transform );
			episodeBanners.Add( banner );
			var area = activeAreaList.Find( tmp => tmp.Master.areaId == episode.area_id );
			// When the difficulty is not open, the banner gets a null area and no press handler.
			if( !G.UserInfo.IsOpenDifficulty( episode.area_id, episode.stage_difficulty ) )
			{
				area = null;
			}
			// Banner icons alternate sides, left on even positions and right on odd ones.
			banner.Setup( area, episode, i % 2 != 0 ? QuestMainRouteBannerComponent.eIconPos.Right : QuestMainRouteBannerComponent.eIconPos.Left, carrot );
			if( area != null )
			{
				banner.PushBanner = clickSelectedArea;
			}
			if( episode.episode_id == G.UserInfo.CurrentEpisodeID )
			{
				currentEpisodeIndex = i + 1;
			}
			if( carrot != null && carrot.episode_id == episode.episode_id )
			{
				carrotBanner = banner;
				carrotEpisodeIndex = i + 1;
			}
		}
		episodeGrid.enabled = true;

		// Repositioning and the scroll reset wait for the frame end, after the banners have been
		// parented to the grid.
		yield return new WaitForEndOfFrame();

		episodeGrid.Reposition();
		bannerScrollView.ResetPosition();

		var bannerHeight = episodeGrid.transform.childCount * episodeGrid.cellHeight;
		// The share of the total banner height that fits in the panel, for example a 600 high view
		// over 20 cells of 150 gives 0.2.
		var frameRatio = bannerScrollView.panel.GetViewSize().y / bannerHeight;

		var childCount = episodeGrid.transform.childCount;

		var currentEpisodeRatio = (float)currentEpisodeIndex / (float)childCount;

		// Example: with the carrot at position 10 of 20, 10/20 - 0.03 gives 0.47, clamped to the
		// range 0 to 1.
		carrotBannerPos = Mathf.Clamp( ((float)carrotEpisodeIndex / (float)childCount) - 0.03f, 0.0f, 1.0f );

		// The view scrolls only when the current episode lies beyond the first screenful. For
		// example, 5/20 = 0.25 is at least 0.2, so the drag amount becomes 0.25, while a missing
		// current episode gives 0 and no scroll.
		if( currentEpisodeRatio >= frameRatio )
		{
			bannerScrollView.SetDragAmount( 0.0f, Mathf.Clamp( currentEpisodeRatio, 0.0f, 1.0f ), true );
		}
		
		isInitialize = true;
		if( carrotBanner != null )
		{
			carrotBanner.IsInitialize = true;
		}
	}

	/// <summary>
	/// Hides the route node and episode grid and builds one pressable boss banner per active area,
	/// in list order, then repositions the list grid after the frame end.
	/// </summary>
	private IEnumerator UpdateList( List<QuestListController.AreaInfo> activeAreaList )
	{
		routeNode.SetActive( false );
		yield return new WaitForEndOfFrame();

		listGrid.gameObject.SetActive( true );
		listGrid.gameObject.DestroyAllChildren();
		listBanners.Clear();
		episodeGrid.gameObject.SetActive( false );

		for( int i = 0 ; i < activeAreaList.Count ; i++ )
		{
			var listbanner = GenerateList();
			listbanner.transform.SetParentAndReset( listGrid.transform );
			listbanner.PushBanner = clickSelectedArea;
			listBanners.Add( listbanner );
			listbanner.Setup( activeAreaList[i], true );
		}

		bannerScrollView.ResetPosition();
		listGrid.enabled = true;

		yield return new WaitForEndOfFrame();

		listGrid.Reposition();
	}
}
