/*
 * Bootstraps and drives the game from one scene object. Awake registers the static instance and
 * push notifications, and Start sets up analytics, the Android listener, the UI root, frame rate,
 * task scheduler, web requester, tap-effect panel, camera group and build hash. Each frame, Update
 * runs the task scheduler and then drains actions queued through PostAction. LateUpdate then ticks
 * the FPS counter, scheduler and web manager and spawns a tap effect. LoadCommon and
 * LoadTutoralCommon load the manifest, then asset bundles, then master tables through the nested
 * LoadAction methods, guarded by completion flags that UnloadCommon clears. Pause handling pauses
 * the game clock, and on resume it syncs server time and stamina outside the title and stage
 * tasks.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System;

using LANRIVEX;
using LANRIVEX.Task;
using LANRIVEX.Tables;

/// <summary>
/// メイン
/// </summary>
public class GameMainObject : MonoBehaviour
{
	/// <summary>
	/// Created in Start; LateUpdate writes its per-frame result into G.fps, so LateUpdate relies on
	/// Start having run first.
	/// </summary>
	FPSCounter fpsCounter;
	public GameObject wrObj;

	/// <summary>
	/// rate, renderSizeX and renderSizeY are filled by CalcAvatarPhotoSize and read by TrimTexture
	/// as the source texture's width and height.
	/// </summary>
	private float rate;
	private int renderSizeX;
	private int renderSizeY;

	/// <summary>
	/// GitHash
	/// </summary>
	private string gitHash = string.Empty;

	public UIManager m_UIManager;
	/// <summary>
	/// The always-tap panel's object list and its list0 entry; LateUpdate spawns a tap effect only
	/// when both were found in Start.
	/// </summary>
	private Art_GameObjectList m_TapObjectList;
	private GameObject m_TapEffect;
	public GameObject MainCameraGroup;

	/// <summary>
	/// Filled by PostAction and drained by RunPostAction once per frame, after the task scheduler
	/// has updated.
	/// </summary>
	private Queue<Action> postActionQueue = new Queue<Action>();

	//--------------------------------------------------------------------------------

	/// <summary>
	/// インスタンス
	/// </summary>
	private static GameMainObject Instance;

	//--------------------------------------------------------------------------------

	/// <summary>
	/// 取得
	/// </summary>
	/// <returns></returns>
	public static GameMainObject GetInstance()
	{
		// Instance is set in Awake, so a call before any GameMainObject has awoken logs an error
		// and still returns null.
		if (Instance == null)
		{
			TriLogger.LogE("GameMainObject.GetInstance() : premature");
		}
		return Instance;
	}

	//--------------------------------------------------------------------------------

	// AppsFlyer Trackerの設定
	private string AppsFlyerDevKey = "YOUR_APPSFLYER_DEV_KEY";
	private string AppsFlyerAppID = "YOUR_APPSFLYER_APP_ID";

	void Awake()
	{
		// The most recently awoken object becomes the instance; an existing one is not checked
		// for.
		Instance = this;

		// プッシュ通知時に使え！
		GrowthPush.GetInstance().Initialize(G.applicationId, G.credentialId, G.environment);
		// The push singleton is initialized before it requests the device token, clears the badge,
		// tracks the launch event and sets tags.
		GrowthPush.GetInstance().RequestDeviceToken(G.senderId);
		GrowthPush.GetInstance().ClearBadge();
		GrowthPush.GetInstance().TrackEvent("Launch");
		GrowthPush.GetInstance().SetDeviceTags();
	}
	//--------------------------------------------------------------------------------

	void OnApplicationPause(bool pauseState)
	{
		// Pause events that arrive before the game clock exists are ignored.
		if (G.gameDateTime == null)
		{
			return;
		}

		// While the title or stage task is registered, pausing and resuming leave the clock and
		// server sync alone.
		if(G.taskScheduler.IsTask(TaskType.TitleTask) || G.taskScheduler.IsTask(TaskType.StageTask))
		{
			return;
		}

		if (!pauseState)
		{
			// On resume with the web layer ready, server time is synced first and stamina only
			// from its completion callback; this branch does not clear IsPause itself.
			if(WebRequestManager.IsReady())
			{
				RequestSyncServerTime.Sync(() =>
				{
					// StaminaCurrent
					RequestSyncStaminaCurrent.Sync();
				});
			}
			else
			{
				// Without a ready web layer, the clock is simply resumed locally.
				G.gameDateTime.IsPause = false;
			}
		}
		else
		{
			if (G.gameDateTime != null)
			{
				// Going to the background freezes the game clock.
				G.gameDateTime.IsPause = true;
			}
		}
	}

	//--------------------------------------------------------------------------------

	/// <summary>
	/// 開始
	/// </summary>
	void Start()
	{
		// エラー監視
		ErrorReporter.Instance.Initialize();

		// Error reporting and analytics are set up before any game system is created.
		setupAppsFlyer();

		//------------------------------------------------------------------------------------------

		AndroidJavaUtil.LinkAuth().CallStatic("initialize", new object[] { AndroidJavaUtil.CurrentActivity()});

		// Registers a listener object on the current Unity Android activity through JNI; this path
		// assumes an Android runtime.
		AndroidJavaClass _player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject _activity = _player.GetStatic<AndroidJavaObject>("currentActivity");
		_activity.Call("setListener", new AndroidActivityListener());

		//------------------------------------------------------------------------------------------

		G.g_uiCamera = GameObject.Find("UI Root(2D)");
		// Without the UI root the app quits; LateUpdate's tap effect later looks up its UICamera
		// child.
		if (G.g_uiCamera == null)
		{
			Application.Quit();
		}

		// Reads the store URL from the bundled version asset into G.storeURL.
		LoadStoreURL();

		// Caps rendering at 30 frames per second.
		Application.targetFrameRate = 30;

		Registry.Initialize();
		fpsCounter = new FPSCounter();
		// The scheduler instance is not stored here; the following lines reach it through
		// G.taskScheduler.
		new TaskScheduler(false);
		G.dataloadManager.Instanceate();
		G.CreateCachedObjectManager();

		// ミッションクリア確認タスクがいない場合追加
		if (!G.taskScheduler.IsTask(TaskType.MissionClearTask))
		{
			// Priority 99 is used for every background task this class adds.
			G.taskScheduler.AddTask(new MissionClearTask(), 99);
		}

		// Web処理用ゲームオブジェクト作成
		wrObj = new GameObject("WebRequester");
		// Parented under this object with zero local offset, so the web requester is destroyed
		// along with it.
		wrObj.transform.parent = gameObject.transform;
		wrObj.transform.localPosition = Vector3.zero;
		WebRequestManager.Setup(wrObj);

		m_UIManager = new UIManager();
		UInt16 Pnl_Alwaystap = m_UIManager.addPanel("UI/Chat/Component/pre_Pnl_alwaysTap");
		// addPanel yields 0 when no panel was created; in that case the tap effect stays disabled.
		if (Pnl_Alwaystap != 0)
		{
			Transform tmpTransform = m_UIManager.getTransform(Pnl_Alwaystap);
			m_TapObjectList = tmpTransform.GetComponent<Art_GameObjectList>();
			if (m_TapObjectList != null)
			{
				// list0 is the template that LateUpdate clones on each tap.
				m_TapEffect = m_TapObjectList.FindByName("list0");
			}
		}

		// MainCameraがTitle扱いとなってしまうので起動時のみ読み込む
		GameObject prefabObj = (GameObject)Resources.Load("System/Cameras/cameraGroup");
		if (prefabObj != null)
		{
			MainCameraGroup = Instantiate(prefabObj) as GameObject;
		}

		// バックキー監視
		this.gameObject.AddComponent<UIBackKeyEventExecutor>();

		// GitHashParsing (GitHashToFile.write() の結果を読み込む)
		TextAsset ta = Resources.Load("System/GitHash") as TextAsset;
		if (ta != null)
		{
			// Surrounding whitespace and newlines are dropped; a missing asset leaves the hash
			// empty.
			gitHash = ta.text.Trim();
		}
		TriLogger.LogDebug("GitHash: " + gitHash);
	}

	//--------------------------------------------------------------------------------

	/// <summary>
	/// タイトルへ戻る前の後片付け
	/// </summary>
	public void ResetForGotoTitle()
	{
		// ミッションクリア確認タスクがいない場合追加
		if (!G.taskScheduler.IsTask(TaskType.MissionClearTask))
		{
			// Same check as in Start, so a MissionClearTask is only added when none is registered.
			G.taskScheduler.AddTask(new MissionClearTask(), 99);
		}
	}


	//--------------------------------------------------------------------------------

	private void setupAppsFlyer()
	{
		// The dev key is set first, then the app id. Conversion-data results are routed to the
		// named callback object and methods, the currency is fixed to JPY, and the launch is
		// reported last.
		AppsFlyer.init(AppsFlyerDevKey);
		AppsFlyer.setAppID(AppsFlyerAppID);
		AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
		AppsFlyer.setCurrencyCode("JPY");
		AppsFlyer.trackAppLaunch();
	}

	//--------------------------------------------------------------------------------

	/// <summary>
	/// Asset のバージョン情報から ストアURL をロードする
	/// </summary>
	void LoadStoreURL()
	{
		TextAsset ta = Resources.Load("System/BundleVersion") as TextAsset;
		if(ta != null)
		{
			// The second line of the asset is taken as the store URL; for a text of
			// "1.0.0\n<url>", the split gives two entries and index 1 is used.
			string[] strVersions = ta.text.Split('\n');
			if(1 < strVersions.Length)
			{
				G.storeURL = strVersions[1];
			}
		}
	}

	//--------------------------------------------------------------------------------

	/// <summary>
	/// ロードが必要なAssetBundleには動きが残っている
	/// もしかしたら何度も呼び出される可能性を考慮して対処する 
	/// </summary>
	bool m_loadCompleted;
	/// <summary>
	/// Run in this order by LoadCommon, one entry per frame, with StringTable and the NG word
	/// tables first.
	/// </summary>
	List<Action> LoadCommonActions = new List<Action>()
	{
		LoadAction.StringTable,
		LoadAction.NGWordNamingTable,
		LoadAction.NGWordChatDirtyTable,
		LoadAction.AreaTable,
		LoadAction.AddChatTask,	// TaskLoadingAfterMasterData
		LoadAction.AddStoreTask,	// TaskLoadingAfterMasterData
		LoadAction.AddIconPoolTask,	// TaskLoadingAfterMasterData
		LoadAction.EtcItemTable,
		LoadAction.EvolveTable,
		LoadAction.SkillTable,
		LoadAction.NpcAITable,
		LoadAction.ItemTable,
		LoadAction.JewelItemTable,
		LoadAction.JewelInfoTable,
		LoadAction.PlayerBaseTable,
		LoadAction.UserBaseTable,
		LoadAction.ConfigTable,
		LoadAction.ItemExpTable,
		LoadAction.JewelEnhancementTable,
		LoadAction.ScenarioTable,
		LoadAction.ScenarioTimingTable,
		LoadAction.ScenarioEffectTable,
		LoadAction.JewelInventoryUtilTable,
		LoadAction.SkillEffectTable,
		LoadAction.APIErrorTable,

		LoadAction.MissionTable,
		LoadAction.MissionProgressTable,

		LoadAction.JewelDropTable,
		LoadAction.ClearItemDropTable,
		LoadAction.RegionItemDropTable,
		LoadAction.ArenaTable,
		LoadAction.ArenaRankTable,
		LoadAction.SkillLevelupProbabilityTable,
		LoadAction.StageDataTable,
		LoadAction.SkillLevelUpTable,
		LoadAction.EpisodeDataTable,
		LoadAction.VoiceTable,
		LoadAction.SoundTable
	};

	/// <summary>
	/// Loaded in list order by LoadCommon; startup bundle names beginning with pc_ are appended at
	/// load time, so UnloadCommon unloads those too.
	/// </summary>
	List<string> commonAssetBundleNames = new List<string>()
	{
		"effects.unity3d",
		"tables.unity3d",
		"boss_icons.unity3d",
		"gacha_icons.unity3d",
		"tips_icons.unity3d",
		"level_icons.unity3d",
		"item_icons.unity3d",
		"guide_images.unity3d",

		"motion_to_face.unity3d",
		"pc_base.unity3d",
		"bgm.unity3d",
		"se.unity3d",
		"voice.unity3d",
		"uimovie.unity3d",

		"cameras.unity3d",
		"ts_character.unity3d",

	};

	public int LoadCommonActionCoun
	{
		get
		{
			if(m_loadCompleted)
			{
				return 0;
			}
			// Counts one progress step for each bundle name currently listed and each load action;
			// LoadCommon calls countUp once per bundle and once per action.
			return LoadCommonActions.Count + commonAssetBundleNames.Count;
		}
	}

	public IEnumerator LoadCommon(Action countUp)
	{
		if (m_loadCompleted)
		{
			TriLogger.Log("LoadCommon : Already loaded");
			yield break;
		}

		TriLogger.Log("LoadCommon : Load Start");

		// The manifest is loaded before any bundle.
		yield return StartCoroutine(G.GetAssetBundleManager().LoadManifest());

		// pc_ファイル追加
		foreach (string assetName in G.dataloadManager.StartupBundleNames)
		{
			// IndexOf returning 0 means the name begins with pc_.
			if (assetName.IndexOf("pc_") == 0)
			{
				commonAssetBundleNames.Add(assetName);
			}
		}

		// LoadAssetBundle
		foreach (var assetBundleName in commonAssetBundleNames)
		{
			// Bundles load one at a time; the next starts only after the previous coroutine
			// finishes.
			yield return StartCoroutine(G.GetAssetBundleManager().LoadAssetBundle(assetBundleName));
			if(countUp != null)
				countUp();
		}

		// Static Table Load
		foreach (var loadAction in LoadCommonActions)
		{
			loadAction();
			// Yielding after each table spreads the table loads over separate frames.
			yield return null;
			if(countUp != null)
				countUp();
		}

		TriLogger.Log("LoadCommon : Load Complete");

		// Set only after every step has finished, so a load that is stopped midway leaves the flag
		// false and the next call starts over.
		m_loadCompleted = true;
	}

	bool IsLoadTutorialCommonCompleted;
	/// <summary>
	/// Tutorial counterpart of LoadCommon: the same manifest, then bundles, then tables order, with
	/// its own flag and lists and no progress callback.
	/// </summary>
	public IEnumerator LoadTutoralCommon()
	{
		if (IsLoadTutorialCommonCompleted)
		{
			TriLogger.Log("LoadTutoralCommon : Already loaded");
			yield break;
		}

		TriLogger.Log("LoadTutoralCommon : Load Start");

		yield return StartCoroutine(G.GetAssetBundleManager().LoadManifest());

		foreach (var assetBundleName in tutorialUsedAssetBundleNames)
		{
			yield return StartCoroutine(G.GetAssetBundleManager().LoadAssetBundle(assetBundleName));
		}

		// Static Table Load
		foreach (var loadAction in LoadTutorialCommonActions)
		{
			loadAction();
			yield return null;
		}

		TriLogger.Log("LoadTutoralCommon : Load Complete");

		IsLoadTutorialCommonCompleted = true;
	}

	/// <summary>
	/// A subset of LoadCommonActions; because the two completion flags are independent, running
	/// both loads build these tables twice.
	/// </summary>
	List<Action> LoadTutorialCommonActions = new List<Action>()
	{
		LoadAction.StringTable,
		LoadAction.NGWordNamingTable,
		LoadAction.NGWordChatDirtyTable,
		LoadAction.SkillTable,
		LoadAction.ItemTable,
		LoadAction.ConfigTable,
		LoadAction.SkillEffectTable,
		LoadAction.APIErrorTable,
		LoadAction.StageDataTable
	};

	string[] tutorialUsedAssetBundleNames =
	{
		"effects.unity3d",
		"tutorial.unity3d",
	};

	public void UnloadCommon()
	{
		TriLogger.Log("UnloadCommon");

		// Both flags are cleared, so the next LoadCommon or LoadTutoralCommon call reloads
		// everything from the manifest onward.
		m_loadCompleted = false;
		IsLoadTutorialCommonCompleted = false;
		// Cached objects are destroyed before their bundles are unloaded, and the manifest goes
		// last, reversing the load order.
		G.cachedObjectManager.DestroyAllObject();
		foreach (var assetBundleName in commonAssetBundleNames)
		{
			G.GetAssetBundleManager().UnloadAssetBundle(assetBundleName);
		}

		G.GetAssetBundleManager().UnloadManifest();
		G.ItemInventory.ReleaseAllIcon();
	}

//--------------------------------------------------------------------------------

	private static Action dcb;

	//--------------------------------------------------------------------------------

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		// Tasks update first, so actions they post through PostAction run later in the same frame.
		G.taskScheduler.Update();
		RunPostAction();
	}

	public void PostAction(Action postAction)
	{
		// Null is accepted here and skipped when the queue is drained.
		postActionQueue.Enqueue(postAction);
	}

	void RunPostAction()
	{
		// Count is rechecked on each pass, so an action that posts another makes that one run in
		// the same drain.
		while (postActionQueue.Count != 0)
		{
			Action postAction = postActionQueue.Dequeue();
			if (postAction != null)
			{
				postAction();
			}
		}
	}

	void LateUpdate()
	{
		G.fps = fpsCounter.LateUpdate();
		G.taskScheduler.LateUpdate();
		WebRequestManager.LateUpdate();

		// With Unity's default touch-to-mouse simulation, this also fires on a first touch.
		if (Input.GetMouseButtonDown(0) && m_TapObjectList != null && m_TapEffect != null)
		{
			// Depth 5 places the point in front of the UI camera; the UICamera child is looked up
			// on every tap.
			Vector3 a = G.g_uiCamera.transform.Find("UICamera").GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 5.0f));
			// Each tap clones the template under list0's parent, so the clone sits in the same
			// panel.
			GameObject tmp = NGUITools.AddChild(m_TapObjectList.FindByName("list0").transform.parent.gameObject, m_TapEffect);
			tmp.transform.position = a;
			// The clone destroys itself when its tween0 animation reports completion, so tap
			// effects do not pile up.
			tmp.GetComponent<Art_GameObjectList>().FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play(() => {
				Destroy(tmp);
			});
		}
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// GUI処理
	/// </summary>
	void OnGUI()
	{
	}

	/// <summary>
	/// デバッグ表示用のメッセージをセットする
	/// </summary>
	/// <param name="msg">Message.</param>
	[System.Diagnostics.Conditional("DEVELOPMENT")]
	public void SetDebugDisplayMessage(string msg)
	{
	}

	//--------------------------------------------------------------------------------

	private void CalcAvatarPhotoSize()
	{
		// For a 720x1280 portrait screen: 1280/720 ≈ 1.778, rate = 1.5/1.778 = 0.84375,
		// renderSizeX = (int)(228 × 0.84375) = 192, and renderSizeY = (int)(192 × 1280/720) = 341.
		rate = 1.5f / ((float)Screen.height / (float)Screen.width);
		renderSizeX = (int)(228 * rate);
		renderSizeY = (int)((float)renderSizeX * (float)Screen.height / Screen.width);
	}

	/// <summary>
	/// Expects source to hold renderSizeX × renderSizeY pixels in row order. It first finds the
	/// bounding box of visible pixels, then copies a 228x260 window centred on that box.
	/// </summary>
	private Texture2D TrimTexture(Texture2D source)
	{
		// 228x260のテクスチャに切り抜く
		int width = 228;
		int height = 260;
		// Min starts at the size and max at 0, so the first visible pixel sets both.
		int minX = renderSizeX;
		int minY = renderSizeY;
		int maxX = 0;
		int maxY = 0;
		Color[] tmp = source.GetPixels(0);
		for (int y = 0; y < renderSizeY; y++)
		{
			for (int x = 0; x < renderSizeX; x++)
			{
				int i = y * renderSizeX + x;
				// Pixels with alpha at or below 1/32 count as empty background.
				if (tmp[i].a <= 1f / 32f)
				{
					continue;
				}

				if (x < minX)
				{
					minX = x;
				}
				if (x > maxX)
				{
					maxX = x;
				}
				if (y < minY)
				{
					minY = y;
				}
				if (y > maxY)
				{
					maxY = y;
				}
			}
		}

		// 228x260 にするとき、バストアップがセンターになるように微調整
		int offsetX = minX + (maxX - minX) / 2 - 114;
		// The offsets put the box centre at (114,130), the middle of the output. For example, minX
		// 40 and maxX 150 give a centre of 95 and offsetX -19, so output column 0 reads source
		// column -19 and is cleared.
		int offsetY = minY + (maxY - minY) / 2 - 130;

		// Output has no mipmaps and copies the source's pixel format.
		Texture2D trimmed = new Texture2D(width, height, source.format, false);
		Color[] destColors = trimmed.GetPixels(0);
		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < width; x++)
			{
				int offset_x = offsetX + x;
				int offset_y = offsetY + y;
				// n is used only when both offsets fall inside the source; any other position
				// becomes transparent.
				int n = offset_y * renderSizeX + offset_x;
				int d = y * width + x;
				if (offset_x < 0 || offset_x >= renderSizeX)
				{
					destColors[d] = Color.clear;
				}
				else if (offset_y < 0 || offset_y >= renderSizeY)
				{
					destColors[d] = Color.clear;
				}
				else
				{
					destColors[d] = tmp[n];
				}
			}
		}

		trimmed.SetPixels(destColors, 0);
		// Apply uploads the changed pixels so the texture shows them.
		trimmed.Apply();

		return trimmed;
	}

	void OnApplicationQuit()
	{
		TriLogger.Log("OnApplicationQuit");
		// GameMainの解放
		G.taskScheduler = null;
		System.GC.Collect();
		System.GC.Collect();
	}

	/// <summary>
	/// Each method builds or refills one master-data holder, or registers a task, in the shared G
	/// state; they run in the order of the lists above.
	/// </summary>
	private static class LoadAction
	{
		public static void AreaTable()
		{
			G.areaParamHolder = AreaData.LoadFromCsv();
		}

		public static void AddChatTask()
		{
			if (ChatTask.g_theInstance == null)
			{
				// The static instance is assigned inline, so the null check prevents a second
				// ChatTask on later loads.
				G.taskScheduler.AddTask(ChatTask.g_theInstance = new ChatTask(), 99);
			}
		}

		public static void AddStoreTask()
		{
			if (!G.taskScheduler.IsTask(TaskType.StoreTask))
			{
				G.taskScheduler.AddTask(new StoreTask(), 99);
			}
		}

		public static void AddIconPoolTask()
		{
			if (!G.taskScheduler.IsTask(TaskType.EquipIconPoolTask))
			{
				G.taskScheduler.AddTask(new EquipIconPoolTask(), 99);
			}
			if (!G.taskScheduler.IsTask(TaskType.JewelIconPoolTask))
			{
				G.taskScheduler.AddTask(new JewelIconPoolTask(), 99);
			}
		}

		public static void EtcItemTable()
		{
			G.etcItemDataParamHolder = EtcItemData.LoadFromCsv();
		}

		public static void EvolveTable()
		{
			// The holder is created once, and later calls reload into that same instance. The
			// other ParamHolder, MasterDataHolder and jewel info tables follow this pattern,
			// except StringTable and SkillLevelUpTable.
			if (G.evolvePatternDataParamHolder == null)
			{
				G.evolvePatternDataParamHolder = new ParamHolder<uint>();
			}

			G.evolvePatternDataParamHolder.LoadFromCSV("evolvepatterndata");
		}

		public static void SkillTable()
		{
			// どっちでもいい気がする
			// 相手プレイヤーで戦闘するときは、相手のスキルサーバレス＋プレイヤースキルで実行されるので
			// プレイヤー、モンスター共通のテーブルでよさそう
			if (G.skillParamHolder == null)
			{
				G.skillParamHolder = new ParamHolder<ushort>();
			}

			// Monster and player skill CSVs fill one holder, so both share a single key space.
			G.skillParamHolder.LoadFromCSV(new List<string>() { "skilldata_monster", "skilldata_player" });
		}

		public static void NpcAITable()
		{
			if (G.npcAiParamHolder == null)
			{
				G.npcAiParamHolder = new ParamHolder<byte>();
			}

			G.npcAiParamHolder.LoadFromCSV("npcaidata");
		}

		public static void ItemTable()
		{
			if (G.itemParamHolder == null)
			{
				G.itemParamHolder = new ParamHolder<uint>();
			}

			G.itemParamHolder.LoadFromCSV("itemdata");
		}


		public static void JewelItemTable()
		{
			if (G.jewelItemParamHolder == null)
			{
				G.jewelItemParamHolder = new ParamHolder<ushort>();
			}

			G.jewelItemParamHolder.LoadFromCSV("gemitemdata");
		}


		public static void JewelInfoTable()
		{
			if (G.jewelInfoList == null)
			{
				G.jewelInfoList = new JewelTypeListHolder();
			}

			// G7の宝石の種族テーブル化に伴い、CSVデータも数値、コメントのみに変更（文章、数値を描きやすく、見やすくするため）
			// 対応表は、Docsにあるjewelinfoto_race.csvを読み込み設定、作業可能。
			G.jewelInfoList.LoadCSV("gemtypedata");
		}

		public static void PlayerBaseTable()
		{
			G.playerBase = new PlayerBase();
		}
		public static void UserBaseTable()
		{
			G.userBaseDataHolder = UserBaseData.LoadFromCsv();
		}

		public static void ConfigTable()
		{
			if (G.configParamHolder == null)
			{
				G.configParamHolder = new ParamHolder<uint>();
			}

			G.configParamHolder.LoadFromCSV("configdata");
		}


		public static void ItemExpTable()
		{
			if (G.itemExpDataHolder == null)
			{
				G.itemExpDataHolder = new MasterDataHolder<ItemExpData>();
			}

			G.itemExpDataHolder.Load("itemexpdata");
		}


		public static void JewelEnhancementTable()
		{
			if (G.jewelEnhancementDataHolder == null)
			{
				G.jewelEnhancementDataHolder = new MasterDataHolder<JewelEnhancementData>();
			}

			G.jewelEnhancementDataHolder.Load("gem_enhancement");
		}

		public static void ScenarioTable()
		{
			G.scenarioDataHolder = Scenario.LoadFromCsv();
		}

		public static void ScenarioTimingTable()
		{
			G.scenarioTimingDataHolder = ScenarioTiming.LoadFromCsv();
		}

		public static void ScenarioEffectTable()
		{
			G.scenarioEffectDataHolder = ScenarioEffect.MakeTable();
		}

		public static void JewelInventoryUtilTable()
		{
			// Initializes the jewel inventory utility here, so it runs after the jewel item and
			// info tables earlier in the list.
			G.JewelInventory.Util.Initialize();
		}

		public static void SkillEffectTable()
		{
			G.skillEffectPlayerHolder =  SkillEffectPlayer.LoadFromCsv();
		}

		public static void APIErrorTable()
		{
			G.apiErrorConfigHolder = ApiErrorConfig.LoadFromCsv();
		}

		public static void MissionTable()
		{
			G.missionDataHolder = Mission.LoadFromCsv();
		}

		public static void MissionProgressTable()
		{
			G.missionProgressDataHolder = MissionProgress.LoadFromCsv();
		}

		public static void JewelDropTable()
		{
			G.jewelDropDataHolder = JewelDrop.LoadFromCsv();
		}

		public static void ClearItemDropTable()
		{
			G.clearItemDropDataHolder = ItemDrop.LoadFromCsv("drop_stageclear");
		}

		public static void RegionItemDropTable()
		{
			G.regionItemDropDataHolder = ItemDrop.LoadFromCsv("drop_region");
		}

		public static void ArenaTable()
		{
			G.arenaDataHolder = ArenaData.LoadFromCSV();
		}
		public static void ArenaRankTable()
		{
			G.arenaRankDataHolder = ArenaRankData.LoadFromCsv();
		}

		public static void SkillLevelupProbabilityTable()
		{
			G.skillLevelupProbabilityDataHolder = SkillLevelUpProbability.LoadFromCsv();
		}

		public static void StageDataTable()
		{
			G.stageDataHolder = StageData.LoadFromCSV();
		}
		public static void StringTable()
		{
			// Always replaced with a fresh holder, unlike the other ParamHolder tables.
			G.stringsParamHolder = new ParamHolder<uint>();
			G.stringsParamHolder.LoadFromCSV("strings_jp");
		}

		public static void NGWordNamingTable()
		{
			// The word-list holder is temporary; only the DirtyWordManager built from it is kept
			// in G.
			ParamHolder<uint> paramHolder = new ParamHolder<uint>();
			paramHolder.LoadFromCSV("ngwordnamingdata");
			G.namingDirtyWordManager = new DirtyWordManager();
			G.namingDirtyWordManager.Initialize(paramHolder);
		}

		public static void NGWordChatDirtyTable()
		{
			ParamHolder<uint> paramHolder = new ParamHolder<uint>();
			paramHolder.LoadFromCSV("ngwordchatdata");
			G.chatDirtyWordManager = new DirtyWordManager();
			G.chatDirtyWordManager.Initialize(paramHolder);
		}

		public static void SkillLevelUpTable()
		{
			if (G.SkillLevelUpDataHolder != null)
			{
				G.SkillLevelUpDataHolder = null;
			}

			// Any previous holder is dropped, and a fresh one is always created and loaded.
			G.SkillLevelUpDataHolder = new MasterDataHolder<SkillLevelUpData>();
			G.SkillLevelUpDataHolder.Load("skilllvup");
		}

		public static void EpisodeDataTable()
		{
			if (G.episodeDataHolder != null)
			{
				G.episodeDataHolder = null;
			}

			G.episodeDataHolder = EpisodeData.LoadFromCsv();
		}

		public static void VoiceTable()
		{
			if (G.voiceDataHolder != null)
			{
				G.voiceDataHolder = null;
			}

			G.voiceDataHolder = Voice.LoadFromCsv();
		}

		public static void SoundTable()
		{
			if (G.battleVoiceDataHolder != null)
			{
				G.battleVoiceDataHolder = null;
			}

			G.battleVoiceDataHolder = BattleVoice.LoadFromCsv();
		}
	}
}
