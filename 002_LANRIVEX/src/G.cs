/*
 * Global static hub for the game. It holds server and web endpoints, manager objects created on
 * demand, master data tables, player, inventory and social models, and debug and dialog helpers.
 * Manager getters create a GameObject with the component the first time they are needed and group
 * it under a shared "ManagerObjects" parent. The cached object manager instead needs an explicit
 * create call. Tutorial and arena notices are stored as bits of one persisted integer each, read
 * and written through TerminalStorageParamator. Most table fields have no initializer here, so
 * they stay null until assigned.
 */
using System.Collections.Generic;
using LANRIVEX.Tables;
using UnityEngine;

public static class G
{
    //API
    public const string DEFAULT_API_SERVER = "api.service.example:443";

    public const string WEB_SITE_PROTOCOL = "https://";

    public static LANRIVEX.Task.TaskScheduler taskScheduler;

    /// <summary>
    /// 時刻スケジューラ
    /// </summary>
    public static LANRIVEX.Task.TaskScheduler.GameDateTime gameDateTime;

    public static int fps;

    /// <summary>
    /// データローダーシステム
    /// </summary>
    static private DataloadManager m_dataloadManager;

    /// <summary>
    /// Returns null outside play mode. Otherwise it reuses a scene object named "DataloadManager"
    /// if one exists, or creates one and adds it under the manager parent, and caches the component
    /// for later calls. A found object is not reparented.
    /// </summary>
    public static DataloadManager dataloadManager
    {
        get
        {
            if (!Application.isPlaying)
                return null;

            if (m_dataloadManager == null)
            {
                GameObject obj = GameObject.Find("DataloadManager");
                if (obj != null)
                {
                    m_dataloadManager = obj.GetComponent< DataloadManager >();
                }
                else
                {
                    obj = new GameObject("DataloadManager");
                    m_dataloadManager = obj.AddComponent< DataloadManager >();
                    AddManagerObject(obj);
                }
            }
            return m_dataloadManager;
        }
    }

    /// <summary>
    /// データロードマネージャが存在しているかを確認
    /// </summary>
    public static bool ExistDataLoadManager()
    {
        // Checks only the cached field and does not search the scene, so it stays false until the
        // dataloadManager getter has run in play mode.
        return m_dataloadManager != null;
    }


    static Assets.Scripts.Managers.AssetBundleFeature.AssetBundleManager m_assetBundleManager;

    /// <summary>
    /// Unlike dataloadManager, this never searches the scene. It creates a new object on the first
    /// call and reuses the cached one afterwards.
    /// </summary>
    public static Assets.Scripts.Managers.AssetBundleFeature.AssetBundleManager GetAssetBundleManager()
    {
        if (m_assetBundleManager == null)
        {
            GameObject obj = new GameObject("AssetBundleManager");
            m_assetBundleManager = obj.AddComponent< Assets.Scripts.Managers.AssetBundleFeature.AssetBundleManager >();
            AddManagerObject(obj);
        }
        return m_assetBundleManager;
    }

    /// <summary>
    /// Unloads the character bundles and then all bundles while the component still exists, and
    /// only then destroys its GameObject. The call does nothing if no manager was created.
    /// </summary>
    public static void DestroyAssetBundleManager() 
    {
        if( m_assetBundleManager != null )
        {
            m_assetBundleManager.UnloadMyCharacterAllAssetBundle();
            m_assetBundleManager.ForceUnloadAllAssetBundle();
            UnityEngine.GameObject.Destroy(m_assetBundleManager.gameObject);
        }
    }

    /// <summary>
    /// Stays null until CreateCachedObjectManager runs, and has no lazy creation of its own.
    /// </summary>
    public static CachedObjectManager cachedObjectManager
    {
        get;
        set;
    }

    /// <summary>
    /// Calling this again does nothing once a manager is set, so it only ever creates one object.
    /// </summary>
    public static void CreateCachedObjectManager() 
    {
        if (cachedObjectManager == null)
        {
            GameObject obj = new GameObject("CachedObjectManager");
            cachedObjectManager = obj.AddComponent< CachedObjectManager >();

            AddManagerObject(obj);
        }
    }

    /// <summary>
    /// Creates the holder and calls LoadData on first access, and returns the same instance
    /// afterwards. There is no setter.
    /// </summary>
    static public ItemParameterDataHolder ItemParameterDataHolder
    {
        get
        {
            if (itemParameterDataHolder == null)
            {
                itemParameterDataHolder = new ItemParameterDataHolder();
                itemParameterDataHolder.LoadData();
            }
            return itemParameterDataHolder;
        }
    }

    //スキル系// 
    public static ParamHolder<ushort> skillParamHolder;
    public static ParamHolder<uint> configParamHolder;
    public static ParamHolder<byte> npcAiParamHolder;
    static ItemParameterDataHolder itemParameterDataHolder;
    public static MasterDataHolder<ItemExpData> itemExpDataHolder;
    public static MasterDataHolder<JewelEnhancementData> jewelEnhancementDataHolder;
    static MasterDataHolder<SkillLevelUpData> skillLevelUpDataHolder;
    /// <summary>
    /// The getter loads the "skilllvup" data on first access. The setter can replace the holder,
    /// and assigning null makes the next get load it again.
    /// </summary>
    public static MasterDataHolder<SkillLevelUpData> SkillLevelUpDataHolder
    {
        get
        {
            if (skillLevelUpDataHolder == null)
            {
                skillLevelUpDataHolder = new MasterDataHolder<SkillLevelUpData>();
                skillLevelUpDataHolder.Load("skilllvup");
            }
            return skillLevelUpDataHolder;
        }
        set
        {
            skillLevelUpDataHolder = value;
        }
    }

    //その他// 
    //装備
    public static ParamHolder<uint> itemParamHolder;

    //ジュエル
    public static ParamHolder<ushort> jewelItemParamHolder;
    /// <summary>
    /// This and the table holders below have no initializer, so they read as null until assigned.
    /// </summary>
    public static JewelTypeListHolder jewelInfoList;

    public static Dictionary<byte, AreaData > areaParamHolder;

    //マスターデータのテーブル //

    /// <summary>
    ///  ステージのIDと、インデックス本体 
    /// </summary>
    public static Dictionary< ushort, StageData > stageDataHolder;
    /// <summary>
    ///  アリーナのIDと、インデックス本体 
    /// </summary>
    public static Dictionary<ushort, ArenaData> arenaDataHolder;

    /// <summary>
    ///  アリーナランクのリスト
    /// </summary>
    public static List<ArenaRankData> arenaRankDataHolder;

    /// <summary>
    /// エリアに紐づいたジュエルドロップ情報
    /// </summary>
    public static Dictionary<byte, List<JewelDrop>> jewelDropDataHolder;

    /// <summary>
    /// エリアに紐づいたアイテムドロップ情報
    /// </summary>
    public static Dictionary<byte, List<ItemDrop>> clearItemDropDataHolder;
    public static Dictionary<byte, List<ItemDrop>> regionItemDropDataHolder;


    /// <summary>
    /// エリアに紐づいたスキルLvアップ可能性情報
    /// </summary>
    public static Dictionary<byte, List<SkillLevelUpProbability>> skillLevelupProbabilityDataHolder;
    public static ParamHolder<uint> stringsParamHolder;
    public static DirtyWordManager namingDirtyWordManager;
    public static DirtyWordManager chatDirtyWordManager;
    public static Dictionary<uint, EtcItemData> etcItemDataParamHolder;
    public static ParamHolder<uint> evolvePatternDataParamHolder;
    public static Dictionary<byte, UserBaseData> userBaseDataHolder;

    /// <summary>
    /// スキルエフェクト表示データの保持
    /// </summary>

    public static Dictionary<byte/*スキルID*/, Dictionary<byte/*武器種別*/, Dictionary<byte/*継承スキルID*/, SkillEffectPlayer>>> skillEffectPlayerHolder;

    public static Dictionary<ushort, List<Scenario>> scenarioDataHolder;
    public static Dictionary<ScenarioTiming.eCATEGORY, List<ScenarioTiming>> scenarioTimingDataHolder;
    public static Dictionary<ScenarioEffect.eEFFECT_TYPE, List<ScenarioEffect>> scenarioEffectDataHolder;
    public static Dictionary<ushort, Mission> missionDataHolder;
    public static Dictionary<byte, MissionProgress> missionProgressDataHolder;
    public static List<EpisodeData> episodeDataHolder;
    public static List<Voice> voiceDataHolder;
    public static Dictionary<byte, List<LANRIVEX.Tables.BattleVoice>> battleVoiceDataHolder;
    public static Dictionary<ApiErrorConfig.eSCREENID, List<ApiErrorConfig>> apiErrorConfigHolder;

    public static LANRIVEX.Task.StageTaskBase g_stageTask;

    /// <summary>
    /// カメラやネーム、所持金周り
    /// </summary>
    public static GameObject g_uiCamera;
    private static UserInfo userInfo;

    /// <summary>
    /// DEBUG_CODE_GUI
    /// </summary>
    public static string dbgHost;
    public static ushort dbgPort;
    public static uint dbgUserID;
    public static ushort dbgMapID;

    // サーバーRevision //
    //Gmsv.gitのBase64ハッシュ値 => _DEBGU_GATE_BUILD_VERSION
    public static string dbgGmsvGitHash = "----";
    public static string dbgWebPhpSvnVer = "----";
    public static string dbgWebParamsSvnVer = "----";
    public static string dbgMapParamsSvnVer = "----";
    public static string dbgAssetBundleSvnVer = "----";
    public static string dbgAssetResSvnVer = "Skip";

    /// <summary>
    /// Trinketの情報変更をイベントで変更するためにReactivePropertyを所持。
    /// 
    /// 現在全ての装備可能キャラクターの情報をリスト化し、保持している。
    /// </summary>
    public static UniRx.ReactiveProperty<List<CharacterInfoForEquipment>> rpCharactersEquipmentInfo = new UniRx.ReactiveProperty<List<CharacterInfoForEquipment>>();

    //キャラ装備可能情報
    public static List<CharacterInfoForEquipment> charactersEquipmentInfo
    {
        get
        {
            return rpCharactersEquipmentInfo.Value;
        }
        set
        {
            // Setting the value goes through the ReactiveProperty, so subscribers are notified
            // when it changes. UniRx skips the notice when the new value equals the current one,
            // which includes reassigning the same list instance.
            rpCharactersEquipmentInfo.Value = value;
        }
    }

    /// <summary>
    /// 機能制限の情報
    /// </summary>
    public static RestrictionFeatureModel RestrictionFeature = new RestrictionFeatureModel();

    //キャラ装備のセットアイテム情報
    public static List<ulong> charactersEquipmentSetItemIds = new List<ulong>();
    
    /// <summary>
    /// プレイヤー情報
    /// </summary>
    /// プレイヤー基本情報
    /// パーティ所持数と、ベース値
    public static PlayerBase playerBase = null;

    /// <summary>
    /// 各インベントリモデル
    /// </summary>
    //制限のかかったアイテムが入ったインベントリインスタンス
    public static LimitedItemInventory LimitedItemInventory = new LimitedItemInventory();
    //全てのアイテムが入ったインベントリインスタンス
    public static ItemInventory ItemInventory = new ItemInventory();
    //重複する可能性があるアイテムが入るインベントリインスタンス
    public static StackedItemInventory StackedItemInventory = new StackedItemInventory();
    //ジュエルインベントリインスタンス
    public static JewelInventory JewelInventory = new JewelInventory();

    public static ItemUtil ItemUtils = new ItemUtil();


    /// <summary>
    /// フレンド状態の情報を保持する何か
    /// </summary>
    public static LANRIVEX.Model.FriendshipModel FriendModel = new LANRIVEX.Model.FriendshipModel(false);

    /// <summary>
    /// フレンドブロック状態の情報を保持する何か
    /// </summary>
    public static BlockListModel BlockListModel = new BlockListModel(false);

    /// <summary>
    /// ギルドのインスタンス
    /// </summary>
    public static LANRIVEX.Model.GuildModel GuildModel = new LANRIVEX.Model.GuildModel();

    /// <summary>
    /// 所属中のギルドが無い場合用のインスタンス
    /// </summary>
    public static LANRIVEX.Model.NotBelongGuild NotBelongGuild = new LANRIVEX.Model.NotBelongGuild();

    /// <summary>
    /// キャンペーンの情報を保持する何か
    /// </summary>
    public static CampaignModel CampaignModel = new CampaignModel();

    /// <summary>
    /// アプリケーション情報
    /// </summary>
    public static string applicationId = "YOUR_APPLICATION_ID";
    public static string credentialId  = "YOUR_CREDENTIAL_ID";
    public static GrowthPush.Environment environment = GrowthPush.Environment.Production;

    public static string senderId = "YOUR_SENDER_ID";

    /// <summary>
    ///  チュートリアルのフラグのリスト。
    ///  sendflag
    /// </summary>
    public enum eTUTORIALFLAG : byte
    {
        /// <summary>
        ///  不正値まとめ
        /// </summary>
        NONE,

        /// <summary>
        /// チュートリアル
        /// </summary>
        BATTLE,//初戦
        QUEST_TO_CHARACTER,//初キャラクサイン画面
        AUTO_EQUIP,//初装備
        QUEST_TO_TRAINING,//初合宿
        TRAINING_FINISH,//初合宿終了

        /// <summary>
        /// FINISHED shares TRAINING_FINISH's value of 5, so checking FINISHED checks the same bit
        /// as the last tutorial step.
        /// </summary>
        FINISHED = TRAINING_FINISH,
    };

    /// <summary>
    ///  アリーナの表示フラグのリスト。
    /// </summary>
    public enum eArenaFeedFlag : byte
    {
        /// <summary>
        ///  不正値まとめ
        /// </summary>
        NONE,

        /// <summary>
        /// フレンドアリーナ
        /// </summary>
        ARENA_RANK_A3,          // fundamental
        ARENA_RANK_A2,          // fundamental
        ARENA_RANK_A1,          // fundamental
        ARENA_RANK_S3,          // fixed
        ARENA_RANK_S2,          // fixed
        ARENA_RANK_S1,          // fixed
        ARENA_RANK_MASTER,      // fixed
    };

    /// <summary>
    /// Keeps one visited flag per enum value as a bit in the integer stored under "tutorial", using
    /// bit 1 &lt;&lt; id. For example, AUTO_EQUIP (3) is bit 8. NONE uses bit 0.
    /// </summary>
    public static class TutorialFlagControl {
        private const string flagName = "tutorial";

        /// <summary>
        /// Missing storage defaults to 0, so every id reads as not visited until it is set.
        /// </summary>
        public static bool IsVisited( eTUTORIALFLAG id ) {
            int flag = LANRIVEX.Utils.TerminalStorageParamator.Load( flagName, 0 );
            if( ( flag & (1 << (int)id ) ) != 0 ) {
                return true;
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Reads, ORs in the bit and saves back. Repeating the call changes nothing, and no method
        /// here clears a bit.
        /// </summary>
        public static void SetVisited( eTUTORIALFLAG id ) {
            int flag = LANRIVEX.Utils.TerminalStorageParamator.Load( flagName, 0 );
            flag = flag | (1<<(int)id );

            LANRIVEX.Utils.TerminalStorageParamator.Save( flagName, flag );
        }
    }
    /// <summary>
    /// Uses the same bit scheme under the separate key "arenafeed". ARENA_RANK_MASTER is 7, so it
    /// uses bit 128.
    /// </summary>
    public static class ArenaFeedFlagControl {
        private const string flagName = "arenafeed";

        public static bool IsVisited( eArenaFeedFlag id ) {
            int flag = LANRIVEX.Utils.TerminalStorageParamator.Load( flagName, 0 );
            if( ( flag & ( 1 << (int)id ) ) != 0 ) {
                return true;
            } else {
                return false;
            }
        }

        public static void SetVisited( eArenaFeedFlag id ) {
            int flag = LANRIVEX.Utils.TerminalStorageParamator.Load( flagName, 0 );
            flag = flag | ( 1 << (int)id );

            LANRIVEX.Utils.TerminalStorageParamator.Save( flagName, flag );
        }
    }


    /// <summary>
    ///  webviewで開く先のURL一覧
    /// </summary>
    public enum eWebPath : byte
    {
        /// <summary>お知らせ</summary>
        TITLE_INFORMATION = 0,
        /// <summary>お問い合わせページ</summary>
        TITLE_CONTACTFORM,
        /// <summary>お知らせ詳細</summary>
        INFORMATION,

        /// <summary>利用規約</summary>
        AGREEMENT,
        /// <summary>法的表示</summary>
        LEGALISSUE,
        /// <summary>ヘルプ</summary>
        HELP,
        /// <summary>お問い合わせ</summary>
        CONTACTFORM,
        /// <summary>イベントスケジュール</summary>
        EVENT_SCHEDULE,
    };

    /// <summary>
    ///  Web URLの基底部分 
    /// </summary>
    public enum eWebViewUrl : byte
    {
        /// <summary>テスト環境</summary>   
        Test = 0,

        /// <summary>本番環境</summary>   
        Production,
    };


    /// <summary>
    ///  Webへジャンプかける時のステートの保持
    /// </summary>
    public readonly static string URL_INGAME_QUERY_STRING = "?from=ingame";
    /// <summary>
    /// Chooses which base address in webViewUrl is used with the paths below.
    /// </summary>
    public static eWebViewUrl currentWebViewDomain = eWebViewUrl.Production;

    /// <summary>
    /// Every path ends with "?from=ingame". TITLE_INFORMATION and INFORMATION map to the same page,
    /// and so do the two contact-form entries.
    /// </summary>
    public static System.Collections.Generic.Dictionary<eWebPath, string> WebViewPath = new System.Collections.Generic.Dictionary<eWebPath, string>
    {
        { eWebPath.TITLE_INFORMATION, "news/" + URL_INGAME_QUERY_STRING },
        { eWebPath.TITLE_CONTACTFORM, "contact-form/" + URL_INGAME_QUERY_STRING },
        { eWebPath.INFORMATION, "news/" + URL_INGAME_QUERY_STRING },
        { eWebPath.AGREEMENT, "serviceagreement/" + URL_INGAME_QUERY_STRING },
        { eWebPath.LEGALISSUE, "legalissue/" + URL_INGAME_QUERY_STRING },
        { eWebPath.HELP, "help/" + URL_INGAME_QUERY_STRING },
        { eWebPath.CONTACTFORM, "contact-form/" + URL_INGAME_QUERY_STRING },
        { eWebPath.EVENT_SCHEDULE, "event-schedule/" + URL_INGAME_QUERY_STRING },
    };

    public static System.Collections.Generic.Dictionary<eWebViewUrl, string> webViewUrl = new System.Collections.Generic.Dictionary<eWebViewUrl, string>
    {
        { eWebViewUrl.Test, "https://test.service.example/" },
        { eWebViewUrl.Production, "https://www.service.example/" }
    };

    /// <summary>
    /// Starts empty, and nothing in this class fills it.
    /// </summary>
    public static System.Collections.Generic.Dictionary<eWebPath, string> WebUrls = new System.Collections.Generic.Dictionary<eWebPath, string>();

    /// <summary>
    /// アンケート用URL
    /// </summary>
    public static string ENQUETE_URL = "https://test.service.example/entry-enquete" + URL_INGAME_QUERY_STRING;

    /// <summary>
    /// 共通ウェブ
    /// </summary>
    public static string frontWebRoot = string.Empty;
    /// <summary>
    /// Starts empty. WebApiUrl and getWebMd5 both build on frontWebRoot, so their results depend on
    /// it being set first.
    /// </summary>
    public static string assetBundleRoot = string.Empty;

    /// <summary>
    /// デバッグ用に表示するログの最大値
    /// </summary>
    public static ushort _DEBUG_LOG_MAX = 300;
    /// <summary>
    /// デバッグ用に表示するテキスト
    /// </summary>
    public static System.Collections.Generic.Queue<string> debugTextArea = new System.Collections.Generic.Queue<string>();


    /// <summary>
    /// 遷移先URL
    /// </summary>
    public static string storeURL = string.Empty;


    /// <summary>
    /// AssetBundleのダウンロードにかかる処理のタイムアウト.
    /// </summary>
    public static float AssetBundleDownloadWaitTime = 300f;

    /// <summary>
    /// マネージャ用オブジェクトを共通の親オブジェクト配下にまとめる
    /// </summary>
    static void AddManagerObject(GameObject managerObject)
    {
        // Finds the shared parent or creates it at the world origin, then reparents the manager
        // under it through SetParentAndReset.
        GameObject instantiatedManagers = GameObject.Find("ManagerObjects");
        if (instantiatedManagers == null)
        {
            instantiatedManagers = new GameObject("ManagerObjects");
            instantiatedManagers.transform.position = Vector3.zero;
        }
        managerObject.transform.SetParentAndReset(instantiatedManagers.transform);
    }

    /// <summary>
    /// オーディオマネージャ
    /// </summary>
    public static AudioManager audioManager
    {
        get
        {
            // Fetches the instance from AudioManager on every access, with no copy kept here.
            return AudioManager.GetInstance();
        }
    }

    /// <summary>
    /// ユーザー情報
    /// </summary>
    public static UserInfo UserInfo
    {
        get
        {
            // Creates an empty UserInfo on first access. Because the setter stores whatever it is
            // given, assigning null makes the next get create a fresh instance.
            if (userInfo == null)
            {
                userInfo = new UserInfo();
            }
            return userInfo;
        }
        set
        {
            if (userInfo == null)
            {
                userInfo = new UserInfo();
            }
            userInfo = value;
        }
    }

    /// <summary>
    /// アート用パラメータ
    /// </summary>
    public static Art_GParams ArtParams
    {
        get
        {
            // Searches the scene by name on every access, with no caching.
            return GameObject.Find("ArtParams").GetComponent<Art_GParams>();
        }
    }

    /// <summary>
    /// フロントWebルートのMD5ハッシュの一部を返す
    /// </summary>
    public static string getWebMd5()
    {
        // Drops the first eight characters of the Md5 result for frontWebRoot and returns the
        // rest.
        return WebRequestManager.Md5(frontWebRoot).Substring(8);
    }

    /// <summary>
    /// WebApiのエンドポイントURLを取得する。
    /// </summary>
    public static string WebApiUrl
    {
        get
        {
            return frontWebRoot + "/api/v1/";
        }
    }

    public static void AddDebugLog(string str)
    {
        // Keeps the queue at most _DEBUG_LOG_MAX entries by dropping the oldest before adding.
        // With the default of 300, the 301st call removes the first line. If the limit is lowered
        // below the current count, only one entry is removed per call.
        if (debugTextArea.Count >= _DEBUG_LOG_MAX)
        {
            //溢れたら一個古い奴を削除して追加
            debugTextArea.Dequeue();
        }
        debugTextArea.Enqueue(str);
    }

    public static string GetOshogatsuDirectory()
    {
        // Walks two directory levels up from the data path.
        string res = UnityEngine.Application.dataPath;
        res = System.IO.Directory.GetParent(res).ToString();
        res = System.IO.Directory.GetParent(res).ToString();
        return res;
    }

    /// <summary>
    /// システムダイアログの表示を行う共通メソッド
    /// </summary>
    /// <param name="msg">表示したい文字列</param>
    /// <param name="onClose">閉じたときに呼ばれるコールバック</param>
    public static void ShowSystemMessage(string msg, System.Action onClose = null)
    {
        LANRIVEX.Task.CommonModalWindowData data = new LANRIVEX.Task.CommonModalWindowData();
        data.text = msg;
        // The single close button closes the system dialog and passes onClose along, so the close
        // callback goes through CloseSystemDialog rather than being called here.
        data.SetButton(new LANRIVEX.Task.CommonModalWindowData.ButtonSetting(LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.close, () => { LANRIVEX.Task.CommonUITask.CloseSystemDialog(onClose); }));
        LANRIVEX.Task.CommonUITask.OpenSystemDialog(data);
    }

    /// <summary>
    /// 共通ダイアログの表示を行う共通メソッド
    /// </summary>
    /// <param name="msg">表示したい文字列</param>
    /// <param name="onOk">OKボタンが押された時に呼ばれるコールバック</param>
    public static void ShowCommonDialogMessage(string msg, System.Action onOk = null)
    {
        LANRIVEX.Task.CommonOkWindowData param = new LANRIVEX.Task.CommonOkWindowData();
        param.title = string.Empty;
        param.text = msg;
        // Runs the caller's callback first, skipping it when null, and then closes the modal
        // dialog.
        param.onOk = () =>
        {
            if (onOk != null)
            {
                onOk();
            }
            LANRIVEX.Task.CommonUITask.CloseModalDialog();
        };
        LANRIVEX.Task.CommonUITask.OpenModalDialog(param);
    }

    /// <summary>
    /// A panel id of 0 means the loading panel does not exist yet, so it is added once and reused
    /// after that. Visibility is toggled on its "Grp_window" child rather than on the panel itself.
    /// </summary>
    public static void ShowLoading(bool visible)
    {
        GameMainObject gmo = GameMainObject.GetInstance();
        UIManager manager = gmo.m_UIManager;
        ushort id = manager.getPanel("UI/Common/Component/pre_Pnl_DummyLoading");
        if (id == 0)
        {
            id = manager.addPanel("UI/Common/Component/pre_Pnl_DummyLoading");
        }
        GameObject grpWindowObject = manager.getTransform(id).Find("Grp_window").gameObject;
        grpWindowObject.SetActive(visible);
    }

    public static bool IsEditor()
    {
        // Always returns false.
        return false;
    }
}
