/*
 * Runs the shared part of a battle stage task. It works out which asset bundles to load, builds
 * the scene hierarchy, and moves m_loadState through the hierarchy, field, enemy and player steps;
 * after that, each frame it drives the battle phase controller until the result screen hands off
 * to the quest task. Turn data received for a battle is replayed by CommandExec, GuardExec,
 * ShieldExec, DotHotExec and PrivavanComboExec, which change the units in m_units and schedule
 * popups, effects and faint balls. The task registers itself as G.g_stageTask in OnInitialize, and
 * many helpers reach shared state through that global. Subclasses fill in the abstract hooks and
 * override the virtual defaults.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UniLinq;
using LANRIVEX.Fields;
using LANRIVEX.Units;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using LANRIVEX.View;

namespace LANRIVEX.Task
{

    /// <summary>
    /// Scene, unit and UI state lives in public fields that subclasses and controllers read
    /// directly. Many of these fields are filled in stages by the load steps below, so a field can
    /// still be null or empty before m_loadState reaches LOAD_COMPLETE.
    /// </summary>
    public abstract class StageTaskBase : TaskBase
    {
        /// <summary>
        /// ACTION_GUARD also serves as the key into m_DamageInfo.m_commands when GuardExec looks up
        /// the command of each guarding unit.
        /// </summary>
        public const byte ACTION_REBIRTH = 0x01;
        public const byte ACTION_BUFF_HEAL = 0x02;
        public const byte ACTION_TAUNT = 0x03;
        public const byte ACTION_GUARD = 0x04;
        public const byte ACTION_SHIELD = 0x05;
        public const byte ACTION_DEBUFF = 0x06;
        public const byte ACTION_APRAXIA = 0x07;
        public const byte ACTION_ATTACK = 0x08;
        public const byte ACTION_DOT_AND_HOT = 0xA4;

        //Bossのターンの開始
        public const byte ACTION_BOSS_COUNTER = 0xA5;
        /// <summary>
        /// The boss and zako codes in this block are the scene codes that ShieldExec compares
        /// against each shield's m_scene. CommandExec passes the attack code for the attacking
        /// enemy's lane, and ACTION_BOSS_TIER also keys the shield end list of tier commands.
        /// </summary>
        public const byte ACTION_BOSS_CHARGESKILL = 0xA6;
        public const byte ACTION_BOSS_CENTER_ATTACK = 0xA7;
        public const byte ACTION_BOSS_LEFT_ATTACK = 0xA8;
        public const byte ACTION_BOSS_RIGHT_ATTACK = 0xA9;
        public const byte ACTION_BOSS_TIER = 0xAA;
        public const byte ACTION_BOSS_TO_PLAYER_FAINT = 0xAB;
        public const byte ACTION_BOSS_CHARGE_CANCEL = 0xAC;
        public const byte ACTION_BOSS_REGION_BREAK = 0xAD;
        //ザコのターン開始
        public const byte ACTION_ATTACK_ZAKO_CENTER = 0xAE;
        public const byte ACTION_ATTACK_ZAKO_LEFT = 0xAF;
        public const byte ACTION_ATTACK_ZAKO_RIGHT = 0xB0;
        public const byte ACTION_GUARD_FAINT = 0xB1;
        public const byte ACTION_PRIVAVAN_COMBO = 0xB2;
        public const byte ACTION_ENEMY_PHASE_REGION_BREAK = 0xB3;
        public const byte ACTION_ENEMY_DEAD_CENTER = 0xB4;
        public const byte ACTION_ENEMY_DEAD_LEFT = 0xB5;
        public const byte ACTION_ENEMY_DEAD_RIGHT = 0xB6;

        // バトルスタート演出用
        public const byte ACTION_ARENA_TIER = 0xFF;

        /// <summary>
        /// Message identifiers for battle chat and for matching API completions and errors.
        /// HandleMessage passes every message on without reading these ids.
        /// </summary>
        public const ushort MessageID_SendBattleChat = 10002;
        public const ushort MessageID_ReceiveBattleChat = 10003;
        public const ushort MessageID_CompleteApiBattleMatch = 10100;
        public const ushort MessageID_CompleteApiBattleMatchingState = 10101;
        public const ushort MessageID_CompleteApiBattleFinishZako = 10102;
        public const ushort MessageID_ErrorApiBattleMatch = 10200;
        public const ushort MessageID_ErrorApiBattleMatchingState = 10201;
        public const ushort MessageID_ErrorApiBattleFinishZako = 10202;

        /// <summary>
        /// Master item ids written into the two items of the JSON built by CreateResultDummyString.
        /// </summary>
        private const uint RESULT_ITEM1 = 2105344u;
        private const uint RESULT_ITEM2 = 4202496u;

        public StageChangeArgs args = null;
        /// <summary>
        /// Load progress. Each Check and Create step acts only while this holds its own state and
        /// then moves it on, so the steps can be polled every frame one after another.
        /// </summary>
        protected eSTAGELOADSTATE m_loadState = eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE;
        /// <summary>
        /// NPC rows keyed by local NPC id. GetRequiredBundles loads them from CSV as a side effect,
        /// and every Spawn method reads this table, so bundle requirements must be computed before
        /// anything is spawned.
        /// </summary>
        public Dictionary<byte, Npc> m_dbNpcTable;

        protected Queue<byte[]> m_enemyGroup = new Queue<byte[]>();
        /// <summary>
        /// Stage change arguments from the constructor. The result and quest hand-off read the
        /// portal matching flag from them, and SpawnRegionMonster reads the drop counts of the two
        /// boss regions.
        /// </summary>
        public StageChangeArgs m_args = null;

        protected bool m_isStageChange = false;

        /// <summary>
        /// Stage id given to the constructor. initialize looks up m_stage or arenaData from it,
        /// depending on IsArena.
        /// </summary>
        public ushort m_stageid;
        public StageData m_stage;
        public ArenaData arenaData;

        /// <summary>
        /// Toggled by OnPushAuto.
        /// </summary>
        public bool m_isAuto = false;
        public bool m_isSuggest = false;
        //ゲームロジック
        public eSTAGESTATE m_stageState = eSTAGESTATE.NONE;
        public bool PhaseAuto = false;
        /// <summary>
        /// Starts as LOSE. The result states pass it to the result screen and to the quest task.
        /// </summary>
        public eSTAGERESULT m_stageResult = eSTAGERESULT.LOSE;
        /// <summary>
        /// Any value other than NONE makes OnLateUpdate run OnLateDirection instead of the normal
        /// per-frame battle update.
        /// </summary>
        public eDIRECTIONSTATE m_directionState = eDIRECTIONSTATE.NONE;

        /// <summary>
        /// Every unit on the field, players and enemies alike, keyed by local NPC id. Most replay
        /// code indexes this map directly. OnLateUpdate removes expired non-boss units, and
        /// OnRelease deletes every unit still in it.
        /// </summary>
        public Dictionary<byte, UnitModel> m_units = new Dictionary<byte, UnitModel>();
        /// <summary>
        /// Enemy models registered through AddEnemyList. CheckEnemyModelReady polls them during
        /// loading, and OnRelease deletes them.
        /// </summary>
        public List<UnitModel> m_enemyUnits = new List<UnitModel>();
        public List<UnitModel> m_enemyGroupList = new List<UnitModel>();
        public FieldModel m_fieldModel = null;
        public ArenaGroundUIController groundUIController = null;
        /// <summary>
        /// Ids of panels and groups created in the UIManager, keyed by role. CreateHierarchie adds
        /// BATTLE_ROOT and DAMAGE, and the result and lose paths remove BATTLE_ROOT by its id.
        /// </summary>
        public Dictionary<eUIID, ushort> m_uiids = new Dictionary<eUIID, ushort>();
        public UIManager m_uiManager = null;
        public bool m_isPushEnd = false;
        public RaidBattleChatController m_raidBattleChat = null;
        public LeadLogController m_LeadLog = null;
        public CommandInputController CommandInput = null;
        public BattleFooterController BattleFooter = null;
        public BattleHeaderController BattleHeader = null;
        public PlayerHpBuffGaugeController PlayerHpBuffGauge = null;
        public bool IsPlayingShuffle = false;

        // arena
        public ArenaEnemyCommandSelectController ArenaEnemyCommandSelect = null;
        public ArenaSurviveController ArenaSurvive = null;
        public ArenaObeliskHpBuffController ArenaObeliskHpBuff = null;
        public int CharacterKnockOutCount = 0;

        public Dictionary<eTEAM, Dictionary<eLANETYPE, UserNamePlate>> UserNamePlates = new Dictionary<eTEAM, Dictionary<eLANETYPE, UserNamePlate>>();

        //ユーザー名と表示LANE
        public Dictionary<string, string> m_JoinUsers = new Dictionary<string, string>();

        //キャラ選択
        public ParamHolder<byte> m_uiTargetPatternParamHolder;
        public ParamHolder<byte> m_tierTableParamHolder;
        //エフェクト
        public LANRIVEX.Managers.EffectManager m_effectManager = null;
        public LANRIVEX.Managers.SpriteEffectManager m_spriteEffectManager = null;//バトルセンター向け演出用SpriteエフェクトManager
        public RegionBreakDropController m_regionBreakDropController = null;
        public FaintBallController m_faintBallController = null;
        /// <summary>
        /// Faint ball controllers keyed by byte, used in place of m_faintBallController. OnRelease
        /// releases each one when the map exists.
        /// </summary>
        public Dictionary<byte, FaintBallController> ArenaFaintBallController = null;

        public Dictionary<byte, ushort> m_faintEffectID = new Dictionary<byte, ushort>();
        public Dictionary<byte, ushort> privavanComboEffectID = new Dictionary<byte, ushort>();

        //ゲームオブジェクト管理
        public Dictionary<eGOBJID, GameObject> m_objs = new Dictionary<eGOBJID, GameObject>();
        /// <summary>
        /// One root object per player lane. Lane positions, gaze markers, effects on players and
        /// faint ball drop points are all placed relative to these roots.
        /// </summary>
        public Dictionary<eLANETYPE, GameObject> m_playerLaneRoot = new Dictionary<eLANETYPE, GameObject>();
        /// <summary>
        /// Transforms keyed by role. eTRANSID.BATTLE is the parent of every score popup and status
        /// icon created in this class.
        /// </summary>
        public Dictionary<eTRANSID, Transform> m_trans = new Dictionary<eTRANSID, Transform>();

        public TargetLineController TargetLine;       //ターゲットラインアイコン
        public GameObject m_myLaneSign;        //自パーティラインアイコン
        public Dictionary<eLANETYPE, GameObject> gazeLanes = new Dictionary<eLANETYPE, GameObject>(); //共通・クローズアップ時の誰かを見る際の演出
        /// <summary>
        /// getZakoPosSetting reads the numeric value of this lane to rotate the zako roots; a value
        /// of 0 produces no zako roots at all.
        /// </summary>
        public eLANETYPE m_myLane;          //自レーンID

        public Dictionary<eLANETYPE, PlayerController> m_players = new Dictionary<eLANETYPE, PlayerController>();

        public EnemyUIControllerBase m_enemies = null;      //エネミーマネージャ
        /// <summary>
        /// Boss-side damage from skills, DoTs, counters and privavan combos goes to this unit.
        /// Several tired calculations run only while it equals Param.LOCAL_NPCID_BOSS.
        /// </summary>
        public byte m_mainTarget;        //メインターゲット
        /// <summary>
        /// Phase controller stepped by CommonLateUpdate during play. When it reports IsFinished and
        /// JudgeGameEnd is false, CommonLateUpdate calls Next on it.
        /// </summary>
        public PhaseController m_battle = null;             //進行Controller
        public Art_CameraInfoStages m_cameraInfoStages;
        public Art_LanePosInfoStages m_laneGroup;
        public Art_CharacterIntervalInfoStages m_intervalGroup;
        public Art_CharacterArenaIntervalInfoStages m_arenaIntervalGroup;
        public ArenaSubCameraController arenaSubCamera; //アリーナ用サブカメラ演出群へのアクセス
        /// <summary>
        /// Per-turn bookkeeping. CurrentPlayerDamageNums counts player hits per target so that
        /// IsEndDamage can tell when a target has taken every hit the damage data expects.
        /// </summary>
        public CurrentTurnInfo m_CurrentTurnInfo = new CurrentTurnInfo();
        /// <summary>
        /// Next-turn data. Its tierCommands supply the shields and shield ends that ShieldExec and
        /// CommandExec use for tier commands.
        /// </summary>
        public NextTurnInfo m_NextTurnInfo = new NextTurnInfo();
        //ArenaBand
        public ArenaDamageInfo arenaDamageInfo = new ArenaDamageInfo();
        public ArenaNextTurnInfo arenaNextTurnInfo = new ArenaNextTurnInfo();
        public List<byte> arenaFaints = new List<byte>();
        public List<byte> arenaFaintRecovers = new List<byte>();
        public ColorData[] m_colorData;
        public ColorData[] m_chatColorData;
        public ColorData[] m_charnameColorData;
        public ColorData[] m_backGroundColorData;
        /// <summary>
        /// Camera shake presets. CameraShake does nothing while this array is empty.
        /// </summary>
        public ShakeData[] m_shakeData;
        public CharacterMaskEffect[] m_maskData = null;
        public CharacterMaskEffect[] m_enemyMaskData = null;
        //アリーナのみ
        public ArenaOffsetPos myTeamTargetStartPos = new ArenaOffsetPos();      //バトルセンター自チーム名オフセット
        public ArenaOffsetPos enemyTeamTargetStartPos = new ArenaOffsetPos();   //バトルセンター相手チーム名オフセット
        public float myTeamTargetArcHeight;     //バトルセンター自チーム名アーチ高さ
        public float enemyTeamTargetArcHeight;  //バトルセンター相手チーム名アーチ高さ
        public OfflineBattleController m_offlineBattleController = null;

        /// <summary>
        /// Damage data for the turn being replayed. The guard, shield, privavan and hit-count
        /// helpers read it directly, so it must be set before they run; CommandExec tests it for
        /// null before its dying checks.
        /// </summary>
        public DamageInfo m_DamageInfo = null;
        public Queue<LANRIVEX.Units.UnitModel> m_SummonMonster = new Queue<LANRIVEX.Units.UnitModel>();
        /// <summary>
        /// SkillDamagePlay queues units removed by an ERASURE effect here; they are not removed
        /// from m_units at that point.
        /// </summary>
        public Queue<LANRIVEX.Units.UnitModel> EscapeMonster = new Queue<LANRIVEX.Units.UnitModel>();
        public Queue<LANRIVEX.Units.UnitModel> ExistSummonMonster = new Queue<LANRIVEX.Units.UnitModel>();

        public byte m_dropNum = 0;

        public bool m_IsPushGameEndReceive = false;

        //ユーザーネームペインター保持
        public Dictionary<eLANETYPE, UserNamePlate> m_pnameobjs;

        public ServerInfo m_serverInfo = null;

        /// <summary>
        /// Reward and stamina data that the WAITING_FOR_RESULT state adds to the inventories and
        /// user info.
        /// </summary>
        public ResultData m_result = null;
        public ArenaResultData arenaResult = null;
        public float m_zakoTargetSelectTime = 0.0f;

        // トレーニング
        public TrainingTips m_TrainingTipsMaster;
        public TrainingTime m_TrainingTimeMaster;
        public BattleTipsController m_BattleTipsController;

        // ロードリロード
        public RejoinRoomInfo m_RejoinInfo = null;
        /// <summary>
        /// Turn limit shown in the header. initialize sets it from the arena row, from the stage
        /// row, or from ZAKO_RAID_LIMIT_TURN.
        /// </summary>
        public byte LimitTurn;
        protected byte EncountNum;

        public eARENACAMERAINDEX currentArenaCameraIndex;
        public eCAMERAINDEX currentCameraIndex;

        /// <summary>
        /// Used as the turn limit for non-boss ZAKO_RAID stages instead of the table value.
        /// </summary>
        private readonly byte ZAKO_RAID_LIMIT_TURN = 8;

        /// <summary>
        /// Input callbacks implemented by subclasses. LoadCommonUI hands OnChangeTarget to
        /// m_enemies.CreateTargetSelect.
        /// </summary>
        public abstract void OnChangeTarget(byte LocalNpcID);
        public abstract void OnDecidedTarget();
        public abstract void OnPushCommand(byte LocalNpcID, Damage.eSKILL_POSITION Position);
        public abstract void OnPushCommandDecided();
        public abstract void UpdateNextTurnInfo();
        public abstract void UpdateNextTurnReady();
        public abstract void OnPushGiveup();
        public abstract void OnPushShuffle();

        /// <summary>
        /// Makes sure CheckFieldReady starts the field coroutine once, even though it is polled
        /// every frame until LoadField moves the state on.
        /// </summary>
        bool fieldLoadStarted = false;

        /// <summary>
        /// Only stores the arguments. Table lookups and object creation wait for OnAddTask,
        /// initialize and the load steps.
        /// </summary>
        public StageTaskBase(ushort stageid, bool isStageChange, StageChangeArgs args)
            : base(TaskType.StageTask)
        {
            m_stageid = stageid;
            m_isStageChange = isStageChange;
            m_args = args;
        }

        /// <summary>
        /// Set by subclasses. It selects boss or lesser ids for bundles and maps, affects the turn
        /// limit, and gates faint ball drops and boss tired from player hits.
        /// </summary>
        public bool IsBoss { get; protected set; }

        /// <summary>
        /// Set by subclasses. It switches initialize to arena data and controllers, and changes
        /// which result state a load error leads to.
        /// </summary>
        public bool IsArena { get; protected set; }

        /// <summary>
        /// Starts loading the follow-up task for the current stage, which is the boss stage named
        /// by the current stage row.
        /// </summary>
        public void ChangeStageTask(StageChangeArgs args)
        {
            // Time scale and sleep timeout are reset first, so the next task starts at normal
            // speed with the system sleep setting.
            Time.timeScale = 1.0f;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            StageData stage = StageData.Get(m_stageid);

            TriLogger.Log("next:" + args.m_stageid + "," + args.m_roomid + "," + args.m_encountnum + "," + args.m_dropnum1 + "," + args.m_dropnum2);
            TaskBase task = null;
            ushort Stageid = 0;
            LoadTask.LoadSetting setting = null;
            // Only ZAKO_RAID, TRAINING and TUTORIAL have a follow-up here. Other stage types log
            // an error and return without starting any load.
            switch (stage.stage_type)
            {
                case eSTAGETYPE.ZAKO_RAID:
                case eSTAGETYPE.TRAINING:
                    Stageid = m_stage.boss_stage_id;
                    task = new BossTask(stage.boss_stage_id, true, args);

                    setting = new LoadTask.LoadSetting(this, task, Stageid, Tips.eSTAGESTATE.Boss);
                    break;
                case eSTAGETYPE.TUTORIAL:
                    Stageid = 0;
                    task = new TutorialBossTask(stage.boss_stage_id, true, args);
                    // The tutorial builds a TutorialBossTask and uses the LoadSetting overload
                    // that takes an extra flag.
                    setting = new LoadTask.LoadSetting(this, task, stage.boss_stage_id, true, Tips.eSTAGESTATE.Boss);
                    break;
                case eSTAGETYPE.EVENT:
                case eSTAGETYPE.GRAND_EVENT:
                default:
                    TriLogger.LogError("ChangeStageTask() this stage_type is not supported : " + stage.stage_type.ToString());
                    return;
            }

            // The loader receives both the current task and the next one and carries out the
            // switch.
            LoadTaskManager.Load(setting);


        }

        /// <summary>
        /// Bundle and CSV names are built from this id, so a boss stage and its lesser stage load
        /// different assets from the same row.
        /// </summary>
        protected ushort GetStageId(StageData stage)
        {
            return IsBoss ? stage.boss_stage_id : stage.lesser_stage_id;
        }

        /// <summary>
        /// Adds the stage scene bundle, named stage_ plus the id text from NyIDParser plus
        /// .unity3d, to the base list. Tutorial stages add nothing.
        /// </summary>
        public override List<string> GetPreRequiredBundles()
        {
            List<string> prerequired = new List<string>(base.GetPreRequiredBundles());
            StageData stage = StageData.Get(m_stageid);

            if (stage.stage_type == eSTAGETYPE.TUTORIAL)
            {
                return prerequired;
            }

            // 必要フィールド
            prerequired.Add("stage_" + NyIDParser.StageStringFromID(GetStageId(stage)) + ".unity3d");
            return prerequired;
        }


        //起動処理内容
        public override List<string> GetRequiredBundles()
        {
            // Besides listing bundles, this loads m_dbNpcTable for the stage id from GetStageId.
            // The load runs before the tutorial early return, so tutorial stages get the NPC table
            // too.
            List<string> required = new List<string>(base.GetRequiredBundles());
            StageData stage = StageData.Get(m_stageid);

            string stageId = NyIDParser.StageStringFromID(GetStageId(stage));
            m_dbNpcTable = Npc.LoadFromCsv("Stages/" + stageId + "/nt" + stageId);


            if (stage.stage_type == eSTAGETYPE.TUTORIAL)
            {
                return required;
            }

            // 必要NPC
            foreach (var item in m_dbNpcTable.Values)
            {
                string bundleName = "np_" + NyIDParser.NpcStringFromID(item.modelid);
                // Removes a trailing suffix of underscore, three digits, underscore, two digits so
                // model variants share one bundle: np_abc_123_45 becomes np_abc. The Contains
                // check below then keeps one entry per base name.
                bundleName = System.Text.RegularExpressions.Regex.Replace(bundleName, "_[0-9][0-9][0-9]_[0-9][0-9]$", string.Empty);

                if (!required.Contains(bundleName + ".unity3d"))
                {
                    //「_[0-9][0-9][0-9]_[0-9][0-9]$」は正規表現の形式です	
                    required.Add(bundleName + ".unity3d");
                }
            }

            // 必要フィールド
            ushort mapid = IsBoss ? stage.boss_model_id : stage.lesser_model_id;
            // The map bundle is named from the boss or lesser model id, not from the stage id.
            required.Add("level_" + NyIDParser.LevelStringFromMapID(mapid) + ".unity3d");

            return required;
        }

        /// <summary>
        /// Moves each existing player lane root to the position and angle stored for its absolute
        /// lane name in the given lane group. Lanes without a root are not touched.
        /// </summary>
        protected void applyPlayerLanePositions(eLANEINDEX laneIndex)
        {
            LaneGroupPosInfo groupPosInfo = m_laneGroup.getLaneGroupPosInfo(laneIndex);

            foreach (eLANETYPE lane in m_playerLaneRoot.Keys)
            {
                m_playerLaneRoot[lane].transform.localPosition = groupPosInfo.getLanePosInfo(lane.AbsolutePos()).pos;
                m_playerLaneRoot[lane].transform.eulerAngles = groupPosInfo.getLanePosInfo(lane.AbsolutePos()).angle;
            }
        }

        /// <summary>
        /// Repositions the zako slot roots from getZakoPosSetting. Every slot it returns must
        /// already exist in m_objs, because the entries are indexed without a check.
        /// </summary>
        protected void applyZakoLanePositions()
        {
            Dictionary<eGOBJID, LanePosInfo> data = getZakoPosSetting();
            foreach (KeyValuePair<eGOBJID, LanePosInfo> pair in data)
            {
                m_objs[pair.Key].transform.localPosition = pair.Value.pos;
                m_objs[pair.Key].transform.localEulerAngles = pair.Value.angle;
            }
        }

        /// <summary>
        /// Network events are handled in every load state. Other messages reach HandleMessageEvent
        /// only once loading is complete; before that the result is null.
        /// </summary>
        public override object HandleMessage(Message message)
        {
            HandleNetworkEvent(message);

            if (m_loadState != eSTAGELOADSTATE.LOAD_COMPLETE)
            {
                return null;
            }

            return HandleMessageEvent(message);
        }

        /// <summary>
        /// Lifecycle hooks called from OnAddTask, OnInitialize, OnRelease and OnLateUpdate.
        /// </summary>
        abstract protected void OnAddEvent();
        abstract protected void OnInitializeEvent();
        abstract protected void OnReleaseEvent();
        abstract protected void OnLateUpdateEvent();
        abstract protected void OnLateDirection();
        abstract protected object HandleMessageEvent(Message message);

        /// <summary>
        /// CommonLateUpdate checks this every play frame before it lets the phase controller
        /// advance.
        /// </summary>
        abstract protected bool JudgeGameEnd();

        /// <summary>
        /// CanStartPlaying calls this on every frame while loading is incomplete, so an
        /// implementation is polled rather than called once.
        /// </summary>
        abstract protected void LoadStageData();

        /// <summary>
        /// Called from CommonLateUpdate whenever the stage is in WAITING_FOR_LOAD and
        /// CanStartPlaying returns true.
        /// </summary>
        abstract protected void StartPlaying();

        /// <summary>
        /// Creates the world root, camera group entry, lane roots, enemy and zako roots, battle UI
        /// groups and the effect manager, then hands off to the field load step.
        /// </summary>
        protected void CreateHierarchie()
        {
            // The state guard does more than keep the order: m_uiids.Add below throws on a
            // repeated key, so this body must not run twice.
            if (m_loadState != eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE)
            {
                return;
            }

            if (!m_objs.ContainsKey(eGOBJID.BASE_TRANS))
            {
                // WorldRoot is the parent of the lane roots, the enemy and zako roots, the field
                // model and the effect manager.
                m_objs.Add(eGOBJID.BASE_TRANS, new GameObject("WorldRoot"));
            }


            if (!m_objs.ContainsKey(eGOBJID.CAMERA_ANIMATION_TRANS))
            {
                // The camera group comes from GameMainObject rather than being created here, which
                // is why OnRelease clears this entry before destroying m_objs.
                m_objs.Add(eGOBJID.CAMERA_ANIMATION_TRANS, GameMainObject.GetInstance().MainCameraGroup);

                // Camera, lane and interval prefabs are moved under the camera group only if
                // LoadCameraGroup has already loaded them.
                if (m_cameraInfoStages != null)
                {
                    m_cameraInfoStages.gameObject.transform.parent = m_objs[eGOBJID.CAMERA_ANIMATION_TRANS].transform;
                    m_laneGroup.gameObject.transform.parent = m_objs[eGOBJID.CAMERA_ANIMATION_TRANS].transform;
                    m_intervalGroup.gameObject.transform.parent = m_objs[eGOBJID.CAMERA_ANIMATION_TRANS].transform;
                }
            }


            //プレイヤーLane可変用のルートを取得
            if (m_playerLaneRoot.Count <= 0)
            {
                //生成
                var playerPosInfo = getPosSetting();
                // One root per lane from getPosSetting. getPosSetting reads m_laneGroup, so the
                // lane group must be loaded before this runs.
                foreach (KeyValuePair<eLANETYPE, LanePosInfo> pair in playerPosInfo)
                {
                    GameObject laneRoot = new GameObject("PlayerGroupRoot" + pair.Key);
                    laneRoot.transform.parent = m_objs[eGOBJID.BASE_TRANS].transform;
                    laneRoot.transform.localPosition = pair.Value.pos;
                    laneRoot.transform.eulerAngles = pair.Value.angle;

                    m_playerLaneRoot.Add(pair.Key, laneRoot);
                }
            }

            if (!m_objs.ContainsKey(eGOBJID.ENEMY_GROUP_ROOT))
            {
                //リージョンレシーバ用のルートを生成
                m_objs.Add(eGOBJID.ENEMY_GROUP_ROOT, new GameObject("EnemyGroupRoot"));
                // The region root is turned 180 degrees about Y to face the player lanes.
                m_objs[eGOBJID.ENEMY_GROUP_ROOT].transform.parent = m_objs[eGOBJID.BASE_TRANS].transform;
                m_objs[eGOBJID.ENEMY_GROUP_ROOT].transform.eulerAngles = new Vector3(0, 180, 0);

                //ザコ用のルートを生成
                m_objs.Add(eGOBJID.ENEMY_GROUP_ROOT_ZAKOS, new GameObject("EnemyGroupRootZakos"));
                m_objs[eGOBJID.ENEMY_GROUP_ROOT_ZAKOS].transform.parent = m_objs[eGOBJID.BASE_TRANS].transform;
                // The zako root starts unrotated so that applyZakoLanePositions places its
                // children in an unturned frame. It is turned 180 degrees afterwards, which
                // rotates the finished layout as a whole.
                m_objs[eGOBJID.ENEMY_GROUP_ROOT_ZAKOS].transform.eulerAngles = new Vector3(0, 0, 0);


                //ザコ用の用のルートを生成
                Dictionary<eGOBJID, LanePosInfo> data = getZakoPosSetting();
                foreach (KeyValuePair<eGOBJID, LanePosInfo> pair in data)
                {
                    m_objs.Add(pair.Key, new GameObject(pair.Key.ToString()));
                    m_objs[pair.Key].transform.parent = m_objs[eGOBJID.ENEMY_GROUP_ROOT_ZAKOS].transform;
                }

                //ザコ用のルートの位置を調整
                applyZakoLanePositions();

                m_objs[eGOBJID.ENEMY_GROUP_ROOT_ZAKOS].transform.eulerAngles = new Vector3(0, 180, 0);

            }

            // The battle root panel and the damage group beneath it. m_trans[BATTLE] points at the
            // damage group and becomes the parent of the score popups and status icons.
            m_uiids.Add(eUIID.BATTLE_ROOT, m_uiManager.addPanel(UI.BATTLE.PNL_NONELAYOUT.PANEL));
            m_uiids.Add(eUIID.DAMAGE, m_uiManager.addEmptyGroup(UI.BATTLE.PNL_NONELAYOUT.GRP_DAMAGES, m_uiManager.getTransform(m_uiids[eUIID.BATTLE_ROOT])));
            //Uiマネージャにトランスフォーム設定
            m_trans[eTRANSID.BATTLE] = m_uiManager.getTransform(m_uiids[eUIID.DAMAGE]);

            // Registers the header and footer for this task with both flags off. LoadCommonUI
            // later sends the messages that switch them to battle mode.
            HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this, false, false, null));

            // エフェクトマネージャ作成
            m_effectManager = new LANRIVEX.Managers.EffectManager(m_objs[eGOBJID.BASE_TRANS].transform);


            // Hands off to CheckFieldReady.
            m_loadState = eSTAGELOADSTATE.WAITING_LOAD_FIELD;
        }

        /// <summary>
        /// Starts the field load at most once while in WAITING_LOAD_FIELD. LoadField moves the
        /// state on when its coroutine finishes, so calls made before then do nothing.
        /// </summary>
        protected void CheckFieldReady(ushort fieldid)
        {
            if (m_loadState != eSTAGELOADSTATE.WAITING_LOAD_FIELD)
            {
                return;
            }

            if (!fieldLoadStarted)
            {
                G.dataloadManager.StartCoroutine(LoadField(fieldid));
                fieldLoadStarted = true;
            }
        }

        IEnumerator LoadField(ushort fieldid)
        {
            m_fieldModel = new FieldModel();
            // One particular pairing of stage id and field id passes sub id 0; every other pairing
            // passes -1.
            int subid = m_stageid == 2049 && fieldid == 23057 ? 0 : -1;
            yield return G.dataloadManager.StartCoroutine(m_fieldModel.Create(fieldid, m_objs[eGOBJID.BASE_TRANS].transform, subid));
            // Set only after the nested creation coroutine has run to its end, because yield
            // return on StartCoroutine waits for it.
            m_loadState = eSTAGELOADSTATE.WAITING_LOAD_ENEMY;
            yield break;
        }

        /// <summary>
        /// Polled while in WAITING_LOAD_ENEMY_MODEL. Enemies still WAITING are told to Birth. An
        /// enemy in any state other than WAITING or IDLE makes the method return and try again on a
        /// later call. The state moves to WAITING_LOAD_PLAYER only after a full pass ends without
        /// returning.
        /// </summary>
        protected void CheckEnemyModelReady()
        {
            if (m_loadState != eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL)
            {
                return;
            }

            foreach (UnitModel enemy in m_enemyUnits)
            {
                if (enemy.State == eUNITSTATE.WAITING)
                {
                    if (enemy.State != eUNITSTATE.IDLE)
                    {
                        enemy.Birth();
                    }
                }
                else if (enemy.State != eUNITSTATE.IDLE)
                {
                    return;
                }
            }

            m_loadState = eSTAGELOADSTATE.WAITING_LOAD_PLAYER;
        }

        /// <summary>
        /// Polled while in WAITING_LOAD_PLAYER. Each player's initModel must succeed. On the first
        /// failure the method returns and tries again later, so characters of players already
        /// passed get Fighting called again on that retry.
        /// </summary>
        protected void CheckMyPlayerReady()
        {
            if (m_loadState != eSTAGELOADSTATE.WAITING_LOAD_PLAYER)
            {
                return;
            }

            foreach (var player in m_players.Values)
            {
                if (!player.initModel())
                {
                    return;
                }

                foreach (var model in player.characters.Values)
                {
                    model.Fighting();
                }
            }

            m_loadState = eSTAGELOADSTATE.WAITING_LOAD_UI;
        }

        /// <summary>
        /// Decides whether auto play stays usable. It returns false without user info and for
        /// training and tutorial stages. Boss stages need this stage to be CLEARED in ActiveStages,
        /// and other lesser stages return true.
        /// </summary>
        protected bool IsUseAuto()
        {
            if (G.UserInfo == null)
            {
                return false;
            }

            if (m_stage.stage_type == eSTAGETYPE.TRAINING || m_stage.stage_type == eSTAGETYPE.TUTORIAL)
            {
                return false;
            }
            else if (IsBoss)
            {
                if (G.UserInfo.ActiveStages == null)
                {
                    return false;
                }

                if (G.UserInfo.ActiveStages[m_stageid] != eSTAGE_USERSTATUS.CLEARED)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Creates the shared battle controllers and UI. m_players, m_enemies, TargetLine and
        /// m_playerLaneRoot are used without checks, so they must already be set up.
        /// </summary>
        protected void LoadCommonUI()
        {
            m_regionBreakDropController = new RegionBreakDropController();
            m_faintBallController = new FaintBallController();

            m_LeadLog = new LeadLogController();

            //選択パーティ決定反映
            foreach (PlayerController player in m_players.Values)
            {
                player.InitializeUILane(m_myLane);
            }

            BattleHeader = new BattleHeaderController();

            // The header starts from the current turn and LimitTurn, and gets a status entry for
            // each player.
            BattleHeader.Initialize(m_CurrentTurnInfo.m_CurrentTurn, LimitTurn);
            BattleHeader.AddBattleStatus(m_players);

            BattleFooter = new BattleFooterController();
            // The footer and every player start with a cost of 3. Players not allowed auto play
            // get the footer's auto control switched off.
            BattleFooter.Initialize(3);
            foreach (var player in m_players.Values)
            {
                player.NowCost = 3;
            }
            if (!IsUseAuto())
            {
                BattleFooter.AutoOff();
            }

            // Target selection reports choices through the subclass's OnChangeTarget.
            m_enemies.CreateTargetSelect(OnChangeTarget);
            m_enemies.CreateGazeMarker();
            TargetLine.AddTargetLine(m_playerLaneRoot);

            m_faintBallController.MakeFaintBalls();

            PlayerHpBuffGauge = new PlayerHpBuffGaugeController();
            PlayerHpBuffGauge.Initialize(m_players);

            // Tells the header/footer task to show the battle GUI, switch to the battle header and
            // footer, set the option window mode, and open chat with the battle preset.
            G.taskScheduler.SendMessage(TaskType.HEADERFOOTER_TASK, StageGUIMessage.GUIPLAY, true);
            G.taskScheduler.SendMessage(TaskType.HEADERFOOTER_TASK, StageGUIMessage.CHANGEHEADERFOOTER, true);
            G.taskScheduler.SendMessage(TaskType.HEADERFOOTER_TASK, StageGUIMessage.CHANGEOPTIONWINDOWMODE, true);
            G.taskScheduler.SendMessage(TaskType.HEADERFOOTER_TASK, StageGUIMessage.OPENCHATWINDOW, ePRESETTYPE.BATTLE);
        }

        //ザコ向けにレーン位置を調整
        public void SetLesserIntervalPos(UnitModel model)
        {

            // The first switch picks the interval setting and moves the unit under the zako root
            // for its target position. The second switch picks the near, center or far slot of
            // that setting; side and between positions use the near slot. CENTER_RIGHT matches in
            // both switches and leaves the unit as it is.
            CharacterInterval setting = null;
            switch (model.TargetPos)
            {
                case (byte)PosID.SideLane.LEFT_NEAR:
                case (byte)PosID.SideLane.LEFT_CENTER:
                case (byte)PosID.SideLane.LEFT_FAR:
                    setting = m_intervalGroup.getInterval(eINTERVALINDEX.LESSER_CENTER);
                    model.UnitObject.transform.parent = m_objs[eGOBJID.ENEMY_GROUP_CENTER].transform;
                    break;
                case (byte)PosID.SideLane.FRONT_NEAR:
                case (byte)PosID.SideLane.FRONT_CENTER:
                case (byte)PosID.SideLane.FRONT_FAR:
                    setting = m_intervalGroup.getInterval(eINTERVALINDEX.LESSER_LEFT);
                    model.UnitObject.transform.parent = m_objs[eGOBJID.ENEMY_GROUP_LEFT].transform;
                    break;
                case (byte)PosID.SideLane.RIGHT_NEAR:
                case (byte)PosID.SideLane.RIGHT_CENTER:
                case (byte)PosID.SideLane.RIGHT_FAR:
                    setting = m_intervalGroup.getInterval(eINTERVALINDEX.LESSER_RIGHT);
                    model.UnitObject.transform.parent = m_objs[eGOBJID.ENEMY_GROUP_RIGHT].transform;
                    break;
                case (byte)PosID.SideLane.LEFT_SIDE:
                    setting = m_intervalGroup.getInterval(eINTERVALINDEX.LESSER_BETWEEN_CL);
                    model.UnitObject.transform.parent = m_objs[eGOBJID.ENEMY_GROUP_CL].transform;
                    break;
                case (byte)PosID.SideLane.RIGHT_SIDE:
                    setting = m_intervalGroup.getInterval(eINTERVALINDEX.LESSER_BETWEEN_CR);
                    model.UnitObject.transform.parent = m_objs[eGOBJID.ENEMY_GROUP_CR].transform;
                    break;
                case (byte)PosID.SideLane.CENTER_LEFT:
                    setting = m_intervalGroup.getInterval(eINTERVALINDEX.LESSER_BETWEEN_LR);
                    model.UnitObject.transform.parent = m_objs[eGOBJID.ENEMY_GROUP_LR].transform;
                    break;
                case (byte)PosID.SideLane.CENTER_RIGHT:
                    break;
            }

            switch (model.TargetPos)
            {
                case (byte)PosID.SideLane.LEFT_NEAR:
                case (byte)PosID.SideLane.FRONT_NEAR:
                case (byte)PosID.SideLane.RIGHT_NEAR:
                    model.UnitObject.transform.localPosition = setting.pos[(int)eZAKOPOS.NEAR];
                    break;
                case (byte)PosID.SideLane.LEFT_CENTER:
                case (byte)PosID.SideLane.FRONT_CENTER:
                case (byte)PosID.SideLane.RIGHT_CENTER:
                    model.UnitObject.transform.localPosition = setting.pos[(int)eZAKOPOS.CENTER];
                    break;
                case (byte)PosID.SideLane.LEFT_SIDE:
                case (byte)PosID.SideLane.RIGHT_SIDE:
                case (byte)PosID.SideLane.CENTER_LEFT:
                    model.UnitObject.transform.localPosition = setting.pos[(int)eZAKOPOS.NEAR];
                    break;
                case (byte)PosID.SideLane.LEFT_FAR:
                case (byte)PosID.SideLane.FRONT_FAR:
                case (byte)PosID.SideLane.RIGHT_FAR:
                    model.UnitObject.transform.localPosition = setting.pos[(int)eZAKOPOS.FAR];
                    break;
                case (byte)PosID.SideLane.CENTER_RIGHT:
                    break;
            }
        }

        /// <summary>
        /// Shows a status marker above a unit's body; ids not in m_units are ignored. The sprite
        /// name holds the effect byte as three digits and the uncancel flag as 1 or 0, so effect
        /// byte 7 with uncancel true gives ico_status_007_1.
        /// </summary>
        public void PlayEffectIcon(byte targetid, eEFFECTTYPE effecttype, bool uncancel)
        {
            if (!m_units.ContainsKey(targetid))
            {
                return;
            }

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("icon0", "ico_status_" + ((byte)effecttype).ToString("D3") + "_" + ((uncancel) ? 1 : 0).ToString("D1"));

            // The marker is placed at the screen position of the BODY node, mapped into UI space
            // by GetGUIPos.
            m_spriteEffectManager.AddEffect(new LANRIVEX.Managers.SpriteEffectArgs("UI/Battle/Component/pre_Grp_battleMarker", m_trans[eTRANSID.BATTLE], GetGUIPos(m_units[targetid].GetNodeTransform(eMODELNODES.BODY).gameObject), false, dic, "tween0", true, 1.0f));
        }

        /// <summary>
        /// Places a popup over the target's body; the target must be in m_units. Sub popups are
        /// scaled to 0.75 and shifted by (0.075, 0.15) so they do not sit exactly on the main
        /// number.
        /// </summary>
        protected void SetScorePosition(ushort id, byte targetid, bool issub)
        {
            Vector3 offset = Vector3.zero;
            if (issub)
            {
                offset = new Vector3(0.075f, 0.15f, 0);
                m_uiManager.SetScale(id, 0.75f);
            }
            m_uiManager.setWorldPosition(id, GetGUIPos(m_units[targetid].GetNodeTransform(eMODELNODES.BODY).gameObject) + offset);
        }

        /// <summary>
        /// Weak takes precedence over resist. The weak branch runs when the element is weak or the
        /// mark scale is TWICE or HALF_AGAIN. It passes the unit's element only if the element part
        /// matched, and the mark only if the mark part matched. Resist does the same with RESIST or
        /// INVALID. For a weak element with a RESIST mark, only the weak element is shown. Critical
        /// and overkill flags are added on top.
        /// </summary>
        protected DamageScoreComponent SetDamageScore(ushort id, byte targetid, eEFFECTTYPE effecttype, eSUBATTRIBUTE element, eMARKCATEGORY mark, uint damage, float delay, bool isovk)
        {
            DamageScoreComponent component = m_uiManager.getGameObject(id).AddComponent<DamageScoreComponent>();
            if (m_units[targetid].IsWeakElement(element) || m_units[targetid].GetMarkDamageScale(mark) == Damage.eDAMAGESCALE.TWICE || m_units[targetid].GetMarkDamageScale(mark) == Damage.eDAMAGESCALE.HALF_AGAIN)
            {
                component.SetWeak(m_units[targetid].IsWeakElement(element) ? m_units[targetid].GetElement() : eSUBATTRIBUTE.NONE, m_units[targetid].GetMarkDamageScale(mark) == Damage.eDAMAGESCALE.TWICE || m_units[targetid].GetMarkDamageScale(mark) == Damage.eDAMAGESCALE.HALF_AGAIN ? mark : eMARKCATEGORY.NONE, delay);
            }
            else if (m_units[targetid].IsResistElement(element) || m_units[targetid].GetMarkDamageScale(mark) == Damage.eDAMAGESCALE.RESIST || m_units[targetid].GetMarkDamageScale(mark) == Damage.eDAMAGESCALE.INVALID)
            {
                component.SetResist(m_units[targetid].IsResistElement(element) ? m_units[targetid].GetElement() : eSUBATTRIBUTE.NONE, m_units[targetid].GetMarkDamageScale(mark) == Damage.eDAMAGESCALE.RESIST || m_units[targetid].GetMarkDamageScale(mark) == Damage.eDAMAGESCALE.INVALID ? mark : eMARKCATEGORY.NONE, delay);
            }

            if (effecttype == eEFFECTTYPE.CRITICAL)
            {
                component.SetCritical(delay);
            }

            if (isovk)
            {
                component.SetOverKill(delay);
            }

            component.SetDamageScore(damage);

            return component;
        }

        /// <summary>
        /// Picks the popup prefab by how large the hit is against the boss. For targets at or above
        /// LOCAL_NPCID_BOSS, a damage ratio of at least 0.3 picks the sp prefab and at least 0.1
        /// picks the big one; anything lower uses normal. A ratio of 0.25 therefore shows big.
        /// </summary>
        public virtual void PlayDamageScore(byte targetid, eEFFECTTYPE effecttype, eSUBATTRIBUTE element, eMARKCATEGORY mark, uint damage, bool issub, float delay, bool isovk = false)
        {
            if (!m_units.ContainsKey(targetid))
            {
                TriLogger.LogWarning("target unit none:" + targetid);
                return;
            }

            ushort id = 0;
            string res = "UI/Battle/Component/pre_Grp_newScore-normal";
            if (targetid >= Param.LOCAL_NPCID_BOSS)
            {
                if (m_units[Param.LOCAL_NPCID_BOSS].Param.DamageRatio(damage) >= 0.3f)
                {
                    res = "UI/Battle/Component/pre_Grp_newScore-sp";
                }
                else if (m_units[Param.LOCAL_NPCID_BOSS].Param.DamageRatio(damage) >= 0.1f)
                {
                    res = "UI/Battle/Component/pre_Grp_newScore-big";
                }
            }

            // An id of 0 means the prefab could not be added, and nothing is shown.
            id = m_uiManager.addGroup(res, m_trans[eTRANSID.BATTLE], string.Empty);
            if (id == 0)
            {
                TriLogger.Log(res + " prefab none");
                return;
            }

            DamageScoreComponent component = SetDamageScore(id, targetid, effecttype, element, mark, damage, delay, isovk);

            SetScorePosition(id, targetid, issub);

            // The tween runs for 0.5 after the delay, and its callback removes the popup, so
            // callers do not need to clean it up.
            component.PlayTween(0.5f, delegate () { m_uiManager.remove(id); }, delay);
        }

        /// <summary>
        /// Shows a zero score. The mark appears only when the target's damage scale for that mark
        /// is INVALID.
        /// </summary>
        protected DamageScoreComponent SetInvalidScore(ushort id, byte targetid, eMARKCATEGORY mark, float delay)
        {
            DamageScoreComponent component = m_uiManager.getGameObject(id).AddComponent<DamageScoreComponent>();

            component.SetInvalid(m_units[targetid].GetMarkDamageScale(mark) == Damage.eDAMAGESCALE.INVALID ? mark : eMARKCATEGORY.NONE, delay);

            component.SetDamageScore(0);

            return component;
        }

        /// <summary>
        /// Uses the normal popup prefab with a zero value. An unknown target only logs a warning.
        /// </summary>
        protected virtual void PlayInvalidScore(byte targetid, eMARKCATEGORY mark, bool issub, float delay)
        {
            if (!m_units.ContainsKey(targetid))
            {
                TriLogger.LogWarning("target unit none:" + targetid);
                return;
            }

            ushort id = m_uiManager.addGroup("UI/Battle/Component/pre_Grp_newScore-normal", m_trans[eTRANSID.BATTLE], string.Empty);
            if (id == 0)
            {
                TriLogger.Log("pre_Grp_newScore-heal  prefab none");
                return;
            }

            DamageScoreComponent component = SetInvalidScore(id, targetid, mark, delay);

            SetScorePosition(id, targetid, issub);

            component.PlayTween(0.5f, delegate () { m_uiManager.remove(id); }, delay);
        }

        /// <summary>
        /// DoT popups show only the value and the overkill flag; they carry no weak or resist
        /// markings.
        /// </summary>
        protected DamageScoreComponent SetDotScore(ushort id, byte targetid, uint damage, float delay, bool isovk)
        {
            DamageScoreComponent component = m_uiManager.getGameObject(id).AddComponent<DamageScoreComponent>();

            if (isovk)
            {
                component.SetOverKill(delay);
            }

            component.SetDamageScore(damage);

            return component;
        }

        /// <summary>
        /// Shows a DoT number with the poison popup prefab, placed and removed like the other
        /// popups.
        /// </summary>
        protected virtual void PlayDotScore(byte targetid, uint damage, bool issub, float delay, bool isovk = false)
        {
            if (!m_units.ContainsKey(targetid))
            {
                TriLogger.LogWarning("target unit none:" + targetid);
                return;
            }

            ushort id = m_uiManager.addGroup("UI/Battle/Component/pre_Grp_newScore-poison", m_trans[eTRANSID.BATTLE], string.Empty);
            if (id == 0)
            {
                TriLogger.Log("pre_Grp_newScore-poison prefab none");
                return;
            }

            DamageScoreComponent component = SetDotScore(id, targetid, damage, delay, isovk);

            SetScorePosition(id, targetid, issub);

            component.PlayTween(0.5f, delegate () { m_uiManager.remove(id); }, delay);
        }

        /// <summary>
        /// Heal popups carry only the value.
        /// </summary>
        protected DamageScoreComponent SetHealScore(ushort id, byte targetid, uint damage, float delay)
        {
            DamageScoreComponent component = m_uiManager.getGameObject(id).AddComponent<DamageScoreComponent>();
            component.SetDamageScore(damage);

            return component;
        }

        protected virtual void PlayHealScore(byte targetid, uint damage, bool issub, float delay)
        {
            if (!m_units.ContainsKey(targetid))
            {
                TriLogger.LogWarning("target unit none:" + targetid);
                return;
            }

            ushort id = m_uiManager.addGroup("UI/Battle/Component/pre_Grp_newScore-heal", m_trans[eTRANSID.BATTLE], string.Empty);
            if (id == 0)
            {
                TriLogger.Log("pre_Grp_newScore-heal  prefab none");
                return;
            }


            DamageScoreComponent component = SetHealScore(id, targetid, damage, delay);

            SetScorePosition(id, targetid, issub);

            component.PlayTween(0.5f, delegate () { m_uiManager.remove(id); }, delay);
        }

        /// <summary>
        /// Shows the miss prefab with no number set; the same tween removes it.
        /// </summary>
        protected virtual void PlayMissScore(byte targetid, bool issub, float delay)
        {
            if (!m_units.ContainsKey(targetid))
            {
                TriLogger.LogWarning("target unit none:" + targetid);
                return;
            }

            ushort id = m_uiManager.addGroup("UI/Battle/Component/pre_Grp_newScore-miss", m_trans[eTRANSID.BATTLE], string.Empty);
            if (id == 0)
            {
                TriLogger.Log("pre_Grp_newScore-heal  prefab none");
                return;
            }


            DamageScoreComponent component = m_uiManager.getGameObject(id).AddComponent<DamageScoreComponent>();
            SetScorePosition(id, targetid, issub);

            component.PlayTween(0.5f, delegate () { m_uiManager.remove(id); }, delay);
        }

        /// <summary>
        /// Handles one guard record. Damage on the guard's main list is summed into guarddamages,
        /// and support damage into supportdamages, both keyed by unit id, so that GuardExec can
        /// apply one total per unit. Debuffs and buff removals are applied right away. Invalid and
        /// miss popups are spaced 0.3 apart within each list, and the delay restarts at 0 for the
        /// support list.
        /// </summary>
        void GuardDamagePlay(GuardDamageInfo guarddamage, bool buffuncancel, ref Dictionary<byte, uint> guarddamages, ref Dictionary<byte, uint> supportdamages)
        {
            float delay = 0.0f;
            foreach (var main in guarddamage.m_guardDamage)
            {
                switch (main.m_effecttype)
                {
                    case eEFFECTTYPE.CRITICAL:
                    case eEFFECTTYPE.DIRECT_DAMAGE:
                        if (guarddamages.ContainsKey(guarddamage.m_guardid))
                        {
                            guarddamages[guarddamage.m_guardid] += main.m_damage;
                        }
                        else
                        {
                            guarddamages.Add(guarddamage.m_guardid, main.m_damage);
                        }
                        break;
                    case eEFFECTTYPE.MAX_HP_DOWN:
                    case eEFFECTTYPE.ATK_DOWN:
                    case eEFFECTTYPE.DEF_DOWN:
                    case eEFFECTTYPE.ACCURACY_DOWN:
                    case eEFFECTTYPE.EVASION_DOWN:
                    case eEFFECTTYPE.CRITICAL_DOWN:
                    case eEFFECTTYPE.CRITICAL_DAMAGE_PROBABILITY_DOWN:
                    case eEFFECTTYPE.TECHNIQUE_DOWN:
                    case eEFFECTTYPE.TECHNIQUE_ACCURACY_DOWN:
                    case eEFFECTTYPE.FIRE_DOWN:
                    case eEFFECTTYPE.WATER_DOWN:
                    case eEFFECTTYPE.TREE_DOWN:
                    case eEFFECTTYPE.LIGHT_DOWN:
                    case eEFFECTTYPE.DARK_DOWN:
                    case eEFFECTTYPE.BLOCK_HEAL:
                    case eEFFECTTYPE.SLEEP_ON:
                    case eEFFECTTYPE.STUN_ON:
                    case eEFFECTTYPE.BLEED:
                    case eEFFECTTYPE.POISON:
                        // Debuffs on the guard pass true as the third argument. SkillDamagePlay
                        // instead passes whether the unit is the command target.
                        m_units[guarddamage.m_guardid].AddDeBuff(main.m_effecttype, main.m_turn, true, buffuncancel);

                        PlayEffectIcon(guarddamage.m_guardid, main.m_effecttype, buffuncancel);
                        break;
                    case eEFFECTTYPE.STATUS_BUFF_OFF:
                    case eEFFECTTYPE.ELEMENT_BUFF_OFF:
                    case eEFFECTTYPE.HOT_OFF:
                        m_units[guarddamage.m_guardid].BuffOff(main.m_shieldinfo);
                        PlayEffectIcon(guarddamage.m_guardid, main.m_effecttype, buffuncancel);
                        break;
                    // Blanket buff and debuff removal shows no icon, unlike the targeted removals
                    // above.
                    case eEFFECTTYPE.ALL_BUFF_OFF:
                    case eEFFECTTYPE.ALL_DEBUFF_OFF:
                        m_units[guarddamage.m_guardid].BuffOff(main.m_shieldinfo);
                        break;
                    case eEFFECTTYPE.INVALID:
                        PlayInvalidScore(guarddamage.m_guardid, eMARKCATEGORY.NONE, false, delay);
                        PlayEffectIcon(guarddamage.m_guardid, main.m_effecttype, buffuncancel);
                        break;
                    case eEFFECTTYPE.RESISTANCE:
                    case eEFFECTTYPE.MISS:
                        PlayMissScore(guarddamage.m_guardid, false, delay);
                        PlayEffectIcon(guarddamage.m_guardid, main.m_effecttype, buffuncancel);
                        break;
                }

                delay += 0.3f;
            }

            delay = 0.0f;
            foreach (var support in guarddamage.m_supportDamage)
            {
                // For the supporting unit, only CRITICAL and, through the default branch,
                // DIRECT_DAMAGE add to its total. No debuffs are applied to the supporter here.
                switch (support.m_effecttype)
                {
                    case eEFFECTTYPE.CRITICAL:
                        if (supportdamages.ContainsKey(guarddamage.m_supportid))
                        {
                            supportdamages[guarddamage.m_supportid] += support.m_damage;
                        }
                        else
                        {
                            supportdamages.Add(guarddamage.m_supportid, support.m_damage);
                        }
                        break;
                    case eEFFECTTYPE.INVALID:
                        PlayInvalidScore(guarddamage.m_supportid, eMARKCATEGORY.NONE, false, delay);
                        PlayEffectIcon(guarddamage.m_supportid, support.m_effecttype, buffuncancel);

                        break;
                    case eEFFECTTYPE.RESISTANCE:
                    case eEFFECTTYPE.MISS:

                        PlayMissScore(guarddamage.m_supportid, false, delay);
                        PlayEffectIcon(guarddamage.m_supportid, support.m_effecttype, buffuncancel);
                        break;
                    default:
                        switch (support.m_effecttype)
                        {
                            case eEFFECTTYPE.DIRECT_DAMAGE:
                                if (supportdamages.ContainsKey(guarddamage.m_supportid))
                                {
                                    supportdamages[guarddamage.m_supportid] += support.m_damage;
                                }
                                else
                                {
                                    supportdamages.Add(guarddamage.m_supportid, support.m_damage);
                                }
                                break;
                        }
                        break;
                }

                delay += 0.3f;
            }
        }

        /// <summary>
        /// Maps the five elements to effect ids; other elements give 0. SkillDamagePlay calls it
        /// only when the element byte is non-zero.
        /// </summary>
        protected ushort GetElementEffectID(eSUBATTRIBUTE element)
        {
            ushort ret = 0;
            switch (element)
            {
                case eSUBATTRIBUTE.FIRE:
                    ret = 4968;
                    break;
                case eSUBATTRIBUTE.WATER:
                    ret = 5000;
                    break;
                case eSUBATTRIBUTE.TREE:
                    ret = 5032;
                    break;
                case eSUBATTRIBUTE.LIGHT:
                    ret = 5063;
                    break;
                case eSUBATTRIBUTE.DARK:
                    ret = 5096;
                    break;

            }

            return ret;
        }

        /// <summary>
        /// Decides whether the skill's target effect plays on a unit. Friend target types accept
        /// ids below Param.PLAYER_MAX, enemy target types accept ids above it, and other target
        /// types accept none.
        /// </summary>
        bool isTargetEffect(eTARGETTYPE targettype, byte target)
        {
            switch (targettype)
            {
                case eTARGETTYPE.FRIEND_PARTY:
                case eTARGETTYPE.FRIEND_RAID:
                    if (target < Param.PLAYER_MAX)
                    {
                        return true;
                    }
                    break;
                case eTARGETTYPE.ENEMY_PARTY:
                case eTARGETTYPE.ENEMY_RAID:
                case eTARGETTYPE.UNIT:
                case eTARGETTYPE.ENEMY_CENTER_LEFT:
                case eTARGETTYPE.ENEMY_CENTER_RIGHT:
                case eTARGETTYPE.ENEMY_LEFT_RIGHT:
                case eTARGETTYPE.ENEMY_LEFT:
                case eTARGETTYPE.ENEMY_RIGHT:
                    if (target > Param.PLAYER_MAX)
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Replays one skill part against each unit in its result list. It returns the damage
        /// actually dealt to target, summed as damage minus overkill for direct, critical and
        /// vaporize hits on that unit; a hit of 500 with 120 overkill adds 380. Entries of type 0
        /// or STUN_OR_SLEEP are skipped without moving the popup delay on.
        /// </summary>
        uint SkillDamagePlay(byte target, byte caster, CommandSkill skill, ushort power, ushort effectid, ushort impacteffect, ushort subtargeteffect, EffectScale scale, bool buffuncancel, eSUBATTRIBUTE element, eMARKCATEGORY mark, eEFFECTTYPE orgeffecttype, bool issub, eTARGETTYPE targettype)
        {
            // An empty skill is only logged; the loops below then do nothing and 0 is returned.
            if (skill.m_skillinfos.Count <= 0)
            {
                TriLogger.Log("skill exec none");
            }

            float delay = 0.0f;
            uint damages = 0;
            foreach (var damageinfo in skill.m_skillinfos)
            {
                foreach (var skilldamageinfo in damageinfo.m_skilldamageinfos)
                {
                    if ((byte)skilldamageinfo.m_effecttype == 0 || skilldamageinfo.m_effecttype == eEFFECTTYPE.STUN_OR_SLEEP)
                    {
                        continue;
                    }
                    else if (skilldamageinfo.m_effecttype == eEFFECTTYPE.SUMMON)
                    {
                        // Summon entries and rebirth entries carrying 0 are logged and get no
                        // effects, icons or state changes.
                        TriLogger.Log("summon monster:" + damageinfo.m_targetid);
                    }
                    else if (skilldamageinfo.m_effecttype == eEFFECTTYPE.REBIRTH && skilldamageinfo.m_damage == 0)
                    {
                        TriLogger.Log("not rebirth");
                    }
                    else
                    {
                        if (isTargetEffect(targettype, damageinfo.m_targetid))
                        {
                            // Player targets take the rotation of their lane root, and enemy
                            // targets that of the enemy region root. Enemies not in m_units get no
                            // target effect.
                            if (damageinfo.m_targetid < Param.PLAYER_MAX)
                            {
                                G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(effectid, m_units[damageinfo.m_targetid], m_playerLaneRoot[m_units[damageinfo.m_targetid].Lane].transform.eulerAngles, scale));
                            }
                            else if(m_units.ContainsKey(damageinfo.m_targetid))
                            {
                                G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(effectid, m_units[damageinfo.m_targetid], m_objs[eGOBJID.ENEMY_GROUP_ROOT].transform.eulerAngles, scale));
                            }
                        }

                        // Impact and sub-target effects face the caster's rotation; an id of 0
                        // means the part has no such effect.
                        if (impacteffect != 0)
                        {
                            G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(impacteffect, m_units[damageinfo.m_targetid], m_units[caster].UnitObject.transform.eulerAngles, scale));
                        }

                        if (subtargeteffect != 0)
                        {
                            G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(subtargeteffect, m_units[damageinfo.m_targetid], m_units[caster].UnitObject.transform.eulerAngles, scale));
                        }

                        // Perfect, DoT and abnormal shields in the entry each add the same effect
                        // on the target. Other shield types add nothing here.
                        foreach (var shield in skilldamageinfo.m_shieldinfo)
                        {
                            switch (shield.m_effecttype)
                            {
                                case eEFFECTTYPE.SHIELD_PERFECT:
                                    G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(20500, m_units[damageinfo.m_targetid], m_units[caster].UnitObject.transform.eulerAngles, EffectScale.Middle));

                                    break;
                                case eEFFECTTYPE.SHIELD_DOT:
                                    G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(20500, m_units[damageinfo.m_targetid], m_units[caster].UnitObject.transform.eulerAngles, EffectScale.Middle));

                                    break;
                                case eEFFECTTYPE.SHIELD_ABNORMAL:
                                    G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(20500, m_units[damageinfo.m_targetid], m_units[caster].UnitObject.transform.eulerAngles, EffectScale.Middle));
                                    break;
                            }
                        }

                        PlayEffectIcon(damageinfo.m_targetid, skilldamageinfo.m_effecttype, buffuncancel);

                        switch (skilldamageinfo.m_effecttype)
                        {
                            case eEFFECTTYPE.REBIRTH:
                                // Rebirth passes both the heal and the boss-side value to the
                                // unit, then shows the heal amount.
                                m_units[damageinfo.m_targetid].Rebirth(skilldamageinfo.m_damage, skilldamageinfo.m_bossdamage);

                                PlayHealScore(damageinfo.m_targetid, skilldamageinfo.m_damage, issub, delay);

                                break;
                            case eEFFECTTYPE.MAX_HP_UP:
                            case eEFFECTTYPE.ATK_UP:
                            case eEFFECTTYPE.DEF_UP:
                            case eEFFECTTYPE.ACCURACY_UP:
                            case eEFFECTTYPE.EVASION_UP:
                            case eEFFECTTYPE.CRITICAL_UP:
                            case eEFFECTTYPE.CRITICAL_DAMAGE_PROBABILITY_UP:
                            case eEFFECTTYPE.TECHNIQUE_UP:
                            case eEFFECTTYPE.TECHNIQUE_ACCURACY_UP:
                            case eEFFECTTYPE.FIRE_UP:
                            case eEFFECTTYPE.WATER_UP:
                            case eEFFECTTYPE.TREE_UP:
                            case eEFFECTTYPE.LIGHT_UP:
                            case eEFFECTTYPE.DARK_UP:
                            case eEFFECTTYPE.RUSHBOAR_ANGER:
                            case eEFFECTTYPE.HEAL_OVER_TIME:
                                // The third argument tells the unit whether it is the command's
                                // main target.
                                m_units[damageinfo.m_targetid].AddBuff(skilldamageinfo.m_effecttype, skilldamageinfo.m_turn, target == damageinfo.m_targetid, buffuncancel);
                                break;
                            case eEFFECTTYPE.SHIELD_PERFECT:
                            case eEFFECTTYPE.SHIELD_REBIRTH:
                            case eEFFECTTYPE.SHIELD_COUNTER:
                            case eEFFECTTYPE.SHIELD_HEAL:
                            case eEFFECTTYPE.SHIELD_DOT:
                            case eEFFECTTYPE.SHIELD_ABNORMAL:
                            case eEFFECTTYPE.SHIELD_STUN:
                                m_units[damageinfo.m_targetid].AddShield(skilldamageinfo.m_effecttype, skilldamageinfo.m_turn, buffuncancel);
                                break;

                            case eEFFECTTYPE.TAUNT_ON:
                            case eEFFECTTYPE.TIREDNESS_DEBUFF:
                            case eEFFECTTYPE.MAX_HP_DOWN:
                            case eEFFECTTYPE.ATK_DOWN:
                            case eEFFECTTYPE.DEF_DOWN:
                            case eEFFECTTYPE.ACCURACY_DOWN:
                            case eEFFECTTYPE.EVASION_DOWN:
                            case eEFFECTTYPE.CRITICAL_DOWN:
                            case eEFFECTTYPE.CRITICAL_DAMAGE_PROBABILITY_DOWN:
                            case eEFFECTTYPE.TECHNIQUE_DOWN:
                            case eEFFECTTYPE.TECHNIQUE_ACCURACY_DOWN:
                            case eEFFECTTYPE.FIRE_DOWN:
                            case eEFFECTTYPE.WATER_DOWN:
                            case eEFFECTTYPE.TREE_DOWN:
                            case eEFFECTTYPE.LIGHT_DOWN:
                            case eEFFECTTYPE.DARK_DOWN:
                            case eEFFECTTYPE.BLOCK_HEAL:
                            case eEFFECTTYPE.WEAKNESS_DOWN:
                                m_units[damageinfo.m_targetid].AddDeBuff(skilldamageinfo.m_effecttype, skilldamageinfo.m_turn, target == damageinfo.m_targetid, buffuncancel);
                                break;

                            case eEFFECTTYPE.SLEEP_ON:
                            case eEFFECTTYPE.STUN_ON:
                                m_units[damageinfo.m_targetid].AddDeBuff(skilldamageinfo.m_effecttype, skilldamageinfo.m_turn, target == damageinfo.m_targetid, buffuncancel);
                                break;

                            case eEFFECTTYPE.VAPORIZE:
                                // Vaporize applies the damage and gets back the overkill part. The
                                // popup is marked overkill when that part is non-zero.
                                uint ovkv = m_units[damageinfo.m_targetid].Damaged(skilldamageinfo.m_damage);

                                PlayDotScore(damageinfo.m_targetid, skilldamageinfo.m_damage, issub, delay, ovkv != 0);
                                // Boss-side damage goes to m_mainTarget. A popup for it appears
                                // only when BossDamaged reports overkill.
                                if (skilldamageinfo.m_bossdamage > 0)
                                {
                                    uint ovkv2 = m_units[m_mainTarget].BossDamaged(skilldamageinfo.m_bossdamage);
                                    if (ovkv2 > 0)
                                    {
                                        PlayDamageScore(m_mainTarget, eEFFECTTYPE.DIRECT_DAMAGE, element, mark, skilldamageinfo.m_bossdamage, issub, delay, true);
                                    }
                                }
                                m_units[damageinfo.m_targetid].BuffOff(skilldamageinfo.m_shieldinfo);

                                if (target == damageinfo.m_targetid)
                                {
                                    damages += ovkv <= 0 ? skilldamageinfo.m_damage : skilldamageinfo.m_damage - ovkv;
                                }

                                break;
                            case eEFFECTTYPE.TIREDNESS:
                                m_units[damageinfo.m_targetid].AddTired(skilldamageinfo.m_turn);
                                // Raises the target's tired value and drops faint balls for the
                                // caster's lane by the same amount.
                                DropFaintBalls(caster, skilldamageinfo.m_turn);

                                break;
                            case eEFFECTTYPE.DOT_OFF:
                            case eEFFECTTYPE.ABNORMAL_OFF:
                            case eEFFECTTYPE.STATUS_DEBUFF_OFF:
                            case eEFFECTTYPE.ELEMENT_DEBUFF_OFF:
                            case eEFFECTTYPE.ALL_DEBUFF_OFF:

                            case eEFFECTTYPE.STATUS_BUFF_OFF:
                            case eEFFECTTYPE.ELEMENT_BUFF_OFF:
                            case eEFFECTTYPE.HOT_OFF:
                            case eEFFECTTYPE.ALL_BUFF_OFF:
                                m_units[damageinfo.m_targetid].BuffOff(skilldamageinfo.m_shieldinfo);

                                break;
                            case eEFFECTTYPE.ERASURE:
                                // Erased units are only queued in EscapeMonster; they stay in
                                // m_units here.
                                byte target_local_npc_id = damageinfo.m_targetid;
                                if (m_units.ContainsKey(target_local_npc_id))
                                {
                                    EscapeMonster.Enqueue(m_units[target_local_npc_id]);
                                }

                                break;
                            case eEFFECTTYPE.HP_BARRIER:
                                if (m_units.ContainsKey(damageinfo.m_targetid))
                                {
                                    // The barrier amount comes from the entry's damage field.
                                    m_units[damageinfo.m_targetid].AddBarrier(skilldamageinfo.m_effecttype, skilldamageinfo.m_damage);
                                }

                                break;
                            case eEFFECTTYPE.INVALID:
                                PlayInvalidScore(damageinfo.m_targetid, mark, false, delay);
                                break;
                            case eEFFECTTYPE.RESISTANCE:
                            case eEFFECTTYPE.MISS:
                                PlayMissScore(damageinfo.m_targetid, issub, delay);
                                break;
                            default:
                                // Direct hits and criticals land in this nested switch. The damage
                                // is applied, sleep is removed from a sleeping target, the main
                                // popup is shown, boss-side damage is applied, and the element
                                // effect plays for main parts.
                                switch (skilldamageinfo.m_effecttype)
                                {
                                    case eEFFECTTYPE.CRITICAL:
                                    case eEFFECTTYPE.DIRECT_DAMAGE:
                                        uint ovk = m_units[damageinfo.m_targetid].Damaged(skilldamageinfo.m_damage);
                                        if (m_units[damageinfo.m_targetid].Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON))
                                        {
                                            m_units[damageinfo.m_targetid].DeBuffOff(eEFFECTTYPE.SLEEP_ON);
                                        }


                                        PlayDamageScore(damageinfo.m_targetid, skilldamageinfo.m_effecttype, element, mark, skilldamageinfo.m_damage, issub, delay, ovk != 0);
                                        if (skilldamageinfo.m_bossdamage > 0)
                                        {
                                            uint ovk2 = m_units[m_mainTarget].BossDamaged(skilldamageinfo.m_bossdamage);
                                            if (ovk2 > 0)
                                            {
                                                PlayDamageScore(m_mainTarget, eEFFECTTYPE.DIRECT_DAMAGE, element, mark, skilldamageinfo.m_bossdamage, issub, delay, true);
                                            }
                                        }

                                        // Sub parts pass issub true, so no element effect plays
                                        // for them.
                                        if ((byte)element != 0 && issub == false)
                                        {
                                            G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(GetElementEffectID(element), m_units[damageinfo.m_targetid], Vector3.zero, scale));
                                        }

                                        if (target == damageinfo.m_targetid)
                                        {
                                            damages += ovk <= 0 ? skilldamageinfo.m_damage : skilldamageinfo.m_damage - ovk;
                                        }

                                        break;
                                    case eEFFECTTYPE.DIRECT_HEAL:
                                        m_units[damageinfo.m_targetid].Healed(skilldamageinfo.m_damage);

                                        PlayHealScore(damageinfo.m_targetid, skilldamageinfo.m_damage, issub, delay);
                                        break;
                                    case eEFFECTTYPE.TWIN_SWORD:
                                        m_units[damageinfo.m_targetid].AddBuff(skilldamageinfo.m_effecttype, skilldamageinfo.m_turn, target == damageinfo.m_targetid, buffuncancel);
                                        break;
                                    case eEFFECTTYPE.BLEED:
                                    case eEFFECTTYPE.POISON:
                                        m_units[damageinfo.m_targetid].AddDeBuff(skilldamageinfo.m_effecttype, skilldamageinfo.m_turn, target == damageinfo.m_targetid, buffuncancel);
                                        break;
                                }
                                break;
                        }

                        // For player casters whose skill is direct damage or vaporize, the
                        // per-target hit counter rises once per processed entry, whatever the
                        // entry's own effect type. IsEndDamage compares this counter against the
                        // expected count.
                        if (caster < Param.PLAYER_MAX)
                        {
                            if (orgeffecttype == eEFFECTTYPE.DIRECT_DAMAGE || orgeffecttype == eEFFECTTYPE.VAPORIZE)
                            {
                                if (!m_CurrentTurnInfo.CurrentPlayerDamageNums.ContainsKey(damageinfo.m_targetid))
                                {
                                    m_CurrentTurnInfo.CurrentPlayerDamageNums.Add(damageinfo.m_targetid, 0);
                                }
                                m_CurrentTurnInfo.CurrentPlayerDamageNums[damageinfo.m_targetid]++;
                            }
                        }

                        // Each processed entry is written to both debug logs together with its
                        // shields.
                        string debug = string.Empty;

                        debug += "exec skill:" + damageinfo.m_targetid + "," + skilldamageinfo.ToString() + ",";
                        foreach (var shield in skilldamageinfo.m_shieldinfo)
                        {
                            debug += shield.ToString() + ",";
                        }
                        G.AddDebugLog(debug);
                        TriLogger.Log(debug);
                        //遅延演出管理
                        delay += 0.1f;
                    }
                }
            }

            return damages;
        }

        /// <summary>
        /// Plays the caster weapon's own target effect on each affected unit, using the same friend
        /// and enemy rotation rules as SkillDamagePlay. A weapon effect id of 0 ends it at once,
        /// and summon and empty rebirth entries are skipped.
        /// </summary>
        void PlayWeaponTargetEffect(byte caster, ushort skillid, CommandSkill skill, EffectScale scale, eTARGETTYPE targettype)
        {
            ushort weaponTargetEffect = m_units[caster].WeaponTargetEffecId();
            if (weaponTargetEffect == 0)
            {
                return;
            }


            foreach (var damageinfo in skill.m_skillinfos)
            {
                foreach (var skilldamageinfo in damageinfo.m_skilldamageinfos)
                {
                    if (skilldamageinfo.m_effecttype == eEFFECTTYPE.SUMMON)
                    {
                        continue;
                    }
                    else if (skilldamageinfo.m_effecttype == eEFFECTTYPE.REBIRTH && skilldamageinfo.m_damage == 0)
                    {
                        continue;
                    }
                    else
                    {
                        if (isTargetEffect(targettype, damageinfo.m_targetid))
                        {
                            if (damageinfo.m_targetid < Param.PLAYER_MAX)
                            {
                                G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(weaponTargetEffect, m_units[damageinfo.m_targetid], m_playerLaneRoot[m_units[damageinfo.m_targetid].Lane].transform.eulerAngles, scale));
                            }
                            else
                            {
                                G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(weaponTargetEffect, m_units[damageinfo.m_targetid], m_objs[eGOBJID.ENEMY_GROUP_ROOT].transform.eulerAngles, scale));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the skill's projectile effect from the caster to each target of the main part,
        /// plus the weapon's projectile when its id is non-zero. A missing caster ends it at once;
        /// targets missing from m_units are logged and skipped.
        /// </summary>
        public void PlayShotEffect(Command command, float shottime)
        {
            if (!m_units.ContainsKey(command.m_casterid))
            {
                return;
            }

            LANRIVEX.Tables.Skill skillmaster = new LANRIVEX.Tables.Skill(command.m_skillid);
            skillmaster.DebugLog();

            //下記「command.m_skill[0]」は仕様により情報がない場合、内部でnewしているので引数の「command.m_skill[0]」がNullにはならない
            foreach (var damageinfo in command.m_skill[0].m_skillinfos)
            {
                if (!m_units.ContainsKey(damageinfo.m_targetid))
                {
                    TriLogger.Log("skill target not found:" + damageinfo.m_targetid);
                }
                else
                {
                    G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(skillmaster.skill_effect_id_projectile, m_units[command.m_casterid], m_units[damageinfo.m_targetid], shottime,
                        GetEulerAngles(m_units[damageinfo.m_targetid].GetNodeTransform(eMODELNODES.REGION).eulerAngles, command.m_skillid), skillmaster.skill_effect_scaling));

                    ushort weaponProjectileEffect = m_units[command.m_casterid].WeaponProjectileEffecId();
                    if(weaponProjectileEffect != 0)
                    {
                        G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(weaponProjectileEffect, m_units[command.m_casterid], m_units[damageinfo.m_targetid], shottime,
                            GetEulerAngles(m_units[damageinfo.m_targetid].GetNodeTransform(eMODELNODES.REGION).eulerAngles, command.m_skillid), skillmaster.skill_effect_scaling));
                    }
                }
            }
        }

        /// <summary>
        /// True when the skill part has at least one direct damage, vaporize or critical entry on
        /// the given unit.
        /// </summary>
        bool IsTargetDamage(CommandSkill skill, byte target)
        {
            foreach (var action in skill.m_skillinfos)
            {
                foreach (var damage in action.m_skilldamageinfos)
                {
                    if (action.m_targetid != target)
                    {
                        continue;
                    }

                    switch (damage.m_effecttype)
                    {
                        case eEFFECTTYPE.DIRECT_DAMAGE:
                        case eEFFECTTYPE.VAPORIZE:
                        case eEFFECTTYPE.CRITICAL:
                            return true;
                    }
                }
            }

            return false;
        }

        //actionコマンド実行
        public virtual void CommandExec(Command command, byte target = 0)
        {
            // Replays one command in a fixed order: sound and camera shake, weapon effects, main
            // part, weapon tired, weapon features, sub part, dying checks, boss tired, guard and
            // shield reactions to enemy attacks, then tier shields. A caster missing from m_units
            // ends it at once.
            if (!m_units.ContainsKey(command.m_casterid))
            {
                return;
            }

            Skill skillmaster = new Skill(command.m_skillid);
            skillmaster.DebugLog();

            G.audioManager.PlaySE(skillmaster.sound_id, eSOUNDPRIORITY.SKILL_SE);

            //誰かが攻撃処理に入った時点で揺れる
            CameraShake(skillmaster.shake_type_impact);

            G.AddDebugLog("main skill:" + command.m_skillid);
            PlayWeaponTargetEffect(command.m_casterid, command.m_skillid, command.m_skill[0], skillmaster.skill_effect_scaling, skillmaster.effect_param[0].target_type);
            m_units[command.m_casterid].WeaponLaunchSE();

            // The main part is index 0 of m_skill, played with the skill's element and mark.
            uint damages = SkillDamagePlay(target, command.m_casterid, command.m_skill[0], skillmaster.effect_param[0].power, skillmaster.skill_effect_id_target, skillmaster.skill_effect_id_impact, 0, skillmaster.skill_effect_scaling, skillmaster.effect_param[0].buff_uncancel, skillmaster.sub_attribute, skillmaster.mark_category, skillmaster.effect_param[0].effect_type, false, skillmaster.effect_param[0].target_type);
            byte firsttired = 0;
            // Weapon tired counts only when the main part dealt damage and the target is not a
            // lesser enemy; in that case m_units[target] must exist.
            if( damages > 0 && m_units[target].Param.NpcType != eNPCTYPE.LESSER)
            {
                firsttired = m_units[command.m_casterid].GetWeaponTired();
            }

            // Weapon features trigger only for skills with a cost, once for each part.
            if (skillmaster.skill_cost > 0)
            {
                m_units[command.m_casterid].GetWeaponFeature(skillmaster.effect_param[0].effect_type, command.m_skill[0]);
            }

            // サブは属性ウェポン使わない
            G.AddDebugLog("sub skill:" + command.m_skillid);
            // The sub part is index 1. It runs with no element or mark and with issub true, so its
            // popups are the smaller, offset kind. Its damage joins the total used for boss tired.
            damages += SkillDamagePlay(target, command.m_casterid, command.m_skill[1], skillmaster.effect_param[1].power, skillmaster.skill_effect_id_sub_target, skillmaster.skill_effect_id_impact, skillmaster.skill_effect_id_sub_target, skillmaster.skill_effect_scaling, skillmaster.effect_param[1].buff_uncancel, eSUBATTRIBUTE.NONE, eMARKCATEGORY.NONE, skillmaster.effect_param[1].effect_type, true, skillmaster.effect_param[0].target_type);

            if (skillmaster.skill_cost > 0)
            {
                m_units[command.m_casterid].GetWeaponFeature(skillmaster.effect_param[1].effect_type, command.m_skill[1]);
            }

            // A target whose counted hits equal the count the damage data expects gets CheckDying,
            // so a unit is checked for dying once it has received every expected hit.
            if (m_DamageInfo != null && command.m_casterid < Param.PLAYER_MAX)
            {
                foreach (var key in command.AttackNum.Keys)
                {
                    if (IsEndDamage(key))
                    {
                        m_units[key].CheckDying();
                    }
                }
            }

            // In boss stages, player hits on the target add tired based on the damage dealt
            // against the boss's max HP, on top of the weapon tired. The boss takes that amount,
            // and faint balls drop for the caster's lane.
            if (command.m_casterid < Param.PLAYER_MAX && IsBoss && IsTargetDamage(command.m_skill[0], target))
            {
                firsttired += m_units[target].GetAddTired(damages, m_units[Param.LOCAL_NPCID_BOSS].Param.Attributes.max_hp);

                m_units[Param.LOCAL_NPCID_BOSS].AddTired(firsttired);
                DropFaintBalls(command.m_casterid, firsttired);
            }

            // Enemy commands that are not tier commands set off guard reactions: the charge guard
            // in boss stages, then the guard, counter guard and dead guard lists for the
            // attacker's lane, and the zako and boss attack shields for that lane.
            if (command.m_casterid > Param.PLAYER_MAX && !command.m_tier)
            {
                if (IsBoss)
                {
                    GuardExec(command.m_casterid, command.m_skillid, eGUARDCODE.KEY_CHARGE);
                    // When the skill is the current tier's charge skill, the charge-skill shields
                    // also fire, with no caster filter.
                    if (command.m_skillid == m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_id)
                    {
                        ShieldExec(ACTION_BOSS_CHARGESKILL, 0, false);
                    }
                }

                switch (command.m_lane)
                {
                    case eLANETYPE.CENTER:
                        GuardExec(command.m_casterid, command.m_skillid, eGUARDCODE.KEY_LANE1);
                        GuardExec(command.m_casterid, command.m_skillid, eGUARDCODE.KEY_COUNTER_LANE1);
                        GuardExec(command.m_casterid, command.m_skillid, eGUARDCODE.KEY_DEAD_LANE1);
                        ShieldExec(ACTION_ATTACK_ZAKO_CENTER, command.m_casterid, false);
                        ShieldExec(ACTION_BOSS_CENTER_ATTACK, command.m_casterid, false);
                        break;
                    case eLANETYPE.LEFT:
                        GuardExec(command.m_casterid, command.m_skillid, eGUARDCODE.KEY_LANE2);
                        GuardExec(command.m_casterid, command.m_skillid, eGUARDCODE.KEY_COUNTER_LANE2);
                        GuardExec(command.m_casterid, command.m_skillid, eGUARDCODE.KEY_DEAD_LANE2);
                        ShieldExec(ACTION_ATTACK_ZAKO_LEFT, command.m_casterid, false);
                        ShieldExec(ACTION_BOSS_LEFT_ATTACK, command.m_casterid, false);
                        break;
                    case eLANETYPE.RIGHT:
                        GuardExec(command.m_casterid, command.m_skillid, eGUARDCODE.KEY_LANE3);
                        GuardExec(command.m_casterid, command.m_skillid, eGUARDCODE.KEY_COUNTER_LANE3);
                        GuardExec(command.m_casterid, command.m_skillid, eGUARDCODE.KEY_DEAD_LANE3);
                        ShieldExec(ACTION_ATTACK_ZAKO_RIGHT, command.m_casterid, false);
                        ShieldExec(ACTION_BOSS_RIGHT_ATTACK, command.m_casterid, false);
                        break;
                }

                // After an enemy attack, guarding characters that are asleep or stunned leave
                // their guard pose.
                foreach (var player in m_players.Values)
                {
                    foreach (var model in player.characters.Values)
                    {
                        if (!model.IsGuardPose())
                        {
                            continue;
                        }

                        if (model.Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON) || model.Param.IsDeBuff(eEFFECTTYPE.STUN_ON))
                        {
                            model.GuardOut();

                            continue;
                        }
                    }
                }

            }

            // Tier commands fire the tier shields taken from next-turn data, then end the shields
            // listed for ACTION_BOSS_TIER.
            if (command.m_tier)
            {
                ShieldExec(ACTION_BOSS_TIER, 0, true);
                //Shieldの終了を実行 
                if (m_NextTurnInfo.tierCommands.m_shieldEndInfo.m_shieldEnds.ContainsKey(StageTaskBase.ACTION_BOSS_TIER))
                {
                    foreach (ShieldEndDetail shieldend in m_NextTurnInfo.tierCommands.m_shieldEndInfo.m_shieldEnds[StageTaskBase.ACTION_BOSS_TIER])
                    {
                        m_units[shieldend.m_npcid].ShieldOff(shieldend.m_effecttype);
                        TriLogger.LogW("shield end:" + shieldend.m_npcid);
                    }
                }

            }

            // The caster's pending command is cleared last, after a fresh lookup in m_units.
            if (m_units.ContainsKey(command.m_casterid))
            {
                m_units[command.m_casterid].ClearCommand();
            }
        }

        //actionコマンドガードスキル実行
        public virtual void GuardSkillExec(Command command, byte target)
        {
            // Replays only the sub part of a guard skill, with its sound, camera shake and weapon
            // feature. There is no main part, tired or guard reaction here.
            if (!m_units.ContainsKey(command.m_casterid))
            {
                return;
            }

            Skill skillmaster = new Skill(command.m_skillid);
            skillmaster.DebugLog();

            G.audioManager.PlaySE(skillmaster.sound_id, eSOUNDPRIORITY.SKILL_SE);

            //誰かが攻撃処理に入った時点で揺れる
            CameraShake(skillmaster.shake_type_impact);

            // サブは属性ウェポン使わない
            G.AddDebugLog("sub skill:" + command.m_skillid);
            SkillDamagePlay(target, command.m_casterid, command.m_skill[1], skillmaster.effect_param[1].power, skillmaster.skill_effect_id_sub_target, skillmaster.skill_effect_id_impact, skillmaster.skill_effect_id_sub_target, skillmaster.skill_effect_scaling, skillmaster.effect_param[0].buff_uncancel, eSUBATTRIBUTE.NONE, eMARKCATEGORY.NONE, skillmaster.effect_param[1].effect_type, true, skillmaster.effect_param[1].target_type);

            m_units[command.m_casterid].GetWeaponFeature(skillmaster.effect_param[1].effect_type, command.m_skill[1]);
        }

        //Dotor実行
        public virtual void DotHotExec(Dictionary<byte, List<DotDamageInfo>> infos)
        {
            // Works in two passes. The first sums DoT damage, HoT healing and their boss-side
            // values per unit. The second applies each total once, with one popup per unit: DoT
            // popups first, then heals, 0.1 apart. For example, bleed 100 and poison 50 on one
            // unit become a single DoT of 150.
            Dictionary<byte, uint> dotdamages = new Dictionary<byte, uint>();
            Dictionary<byte, uint> hotheals = new Dictionary<byte, uint>();
            Dictionary<byte, uint> dotbossdamages = new Dictionary<byte, uint>();
            Dictionary<byte, uint> hotbossheals = new Dictionary<byte, uint>();
            Dictionary<byte, uint> zakobossdamages = new Dictionary<byte, uint>();
            foreach (var info in infos)
            {
                byte target = info.Key;
                List<DotDamageInfo> damages = info.Value;

                if (!m_units.ContainsKey(target))
                {
                    // A target that is not in m_units is skipped, and the other targets are still
                    // applied.
                    continue;
                }

                // Running index handed to IsTargetDeBuff, so successive bleed or poison entries on
                // the same unit match successive debuff instances.
                byte debuffIndex = 0;
                foreach (var damageinfo in damages)
                {
                    // Entries for a unit that is already dead are dropped while summing.
                    if (m_units[target].IsDead()) continue;

                    switch (damageinfo.m_effecttype)
                    {
                        case eEFFECTTYPE.BLEED:
                        case eEFFECTTYPE.POISON:
                            // While the boss is the main target, entries that match a debuff on
                            // the unit also feed zakobossdamages, which is later turned into boss
                            // tired.
                            if (m_mainTarget == Param.LOCAL_NPCID_BOSS)
                            {
                                TriLogger.Log("before index:" + debuffIndex);
                                if (m_units[target].Param.IsTargetDeBuff(damageinfo.m_effecttype, debuffIndex, out debuffIndex))
                                {
                                    TriLogger.Log("after index:" + debuffIndex);

                                    // ボスの割合ダメージは、少数切捨てられるため、足し合わせてボスのダメージとする
                                    if(zakobossdamages.ContainsKey(target))
                                    {
                                        zakobossdamages[target] += damageinfo.m_damage;
                                    }
                                    else
                                    {
                                        zakobossdamages.Add(target, damageinfo.m_damage);
                                    }

                                }
                            }

                            TriLogger.Log("target:" + target + "," +dotdamages.ContainsKey(target) );


                            if (dotdamages.ContainsKey(target))
                            {
                                dotdamages[target] += damageinfo.m_damage;
                            }
                            else
                            {
                                dotdamages.Add(target, damageinfo.m_damage);
                            }


                            // ボスの割合ダメージは、少数切捨てられるため、足し合わせてボスのダメージとする
                            if (damageinfo.m_bossdamage > 0)
                            {
                                if (dotbossdamages.ContainsKey(m_mainTarget))
                                {
                                    dotbossdamages[m_mainTarget] += damageinfo.m_bossdamage;
                                }
                                else
                                {
                                    dotbossdamages.Add(m_mainTarget, damageinfo.m_bossdamage);
                                }
                            }

                            break;
                        case eEFFECTTYPE.HEAL_OVER_TIME:
                            if (hotheals.ContainsKey(target))
                            {
                                hotheals[target] += damageinfo.m_damage;
                            }
                            else
                            {
                                hotheals.Add(target, damageinfo.m_damage);
                            }

                            // ボスの割合ダメージは、少数切捨てられるため、足し合わせてボスのダメージとする
                            if (damageinfo.m_bossdamage > 0)
                            {
                                if (hotbossheals.ContainsKey(m_mainTarget))
                                {
                                    hotbossheals[m_mainTarget] += damageinfo.m_bossdamage;
                                }
                                else
                                {
                                    hotbossheals.Add(m_mainTarget, damageinfo.m_bossdamage);
                                }
                            }
                            break;

                    }
                }
            }

            float delay = 0.0f;

            //Dotの反映
            foreach (var dotdamage in dotdamages)
            {
                // A unit at 1 HP or less still takes the DoT, but its tired contribution is set to
                // 0. Otherwise the overkill part is subtracted from the contribution, so tired
                // follows the damage actually dealt.
                if (m_units[dotdamage.Key].Param.Hp <= 1)
                {
                    m_units[dotdamage.Key].Dot(dotdamage.Value);
                    zakobossdamages[dotdamage.Key] = 0;

                }
                else { 
                
                    uint ovk = m_units[dotdamage.Key].Dot(dotdamage.Value);
                    if (ovk > 0)
                    {
                        if (zakobossdamages.ContainsKey(dotdamage.Key))
                        {
                            zakobossdamages[dotdamage.Key] -= ovk;
                        }
                    }

                }
                PlayDotScore(dotdamage.Key, dotdamage.Value, false, delay);
                //遅延演出管理 (連続表示)
                delay += 0.1f;
            }

            //Hotの反映
            foreach (var hotheal in hotheals)
            {
                m_units[hotheal.Key].Hot(hotheal.Value);
                PlayHealScore(hotheal.Key, hotheal.Value, false, delay);
                //遅延演出管理 (連続表示)
                delay += 0.1f;
            }


            //Dotのボスダメージ反映
            foreach (var dotbossdamage in dotbossdamages)
            {
                // Boss-side totals are applied to m_mainTarget, the key they were summed under.
                m_units[dotbossdamage.Key].BossDot(dotbossdamage.Value);
            }

            //Hotのボスダメージ反映
            foreach (var hotbossheal in hotbossheals)
            {
                m_units[hotbossheal.Key].Hot(hotbossheal.Value);
            }

            // Each unit's remaining contribution becomes tired measured against the boss's max HP.
            // The byte total goes to the boss, and faint balls drop for the player's own lane.
            if (m_mainTarget == Param.LOCAL_NPCID_BOSS)
            {
                byte totaltired = 0;
                foreach (var dotdamage in zakobossdamages)
                {
                    if (dotdamage.Value == 0)
                    {
                        continue;
                    }

                    byte firsttired = m_units[dotdamage.Key].GetAddTired(dotdamage.Value, m_units[Param.LOCAL_NPCID_BOSS].Param.Attributes.max_hp, true);

                    totaltired += firsttired;
                }

                if (totaltired > 0)
                {
                    m_units[Param.LOCAL_NPCID_BOSS].AddTired(totaltired);
                    DropFaintBalls(m_myLane, totaltired);
                }
            }
        }

        /// <summary>
        /// Applies the guard reaction recorded for one attacking enemy under one guard code. It
        /// returns at once when the code has no records, when no record matches the attacker, or
        /// when the recorded attack skill differs from skillid. Main records use the uncancel flag
        /// of the skill's first effect and sub records that of the second; damage is then applied
        /// once per guard and supporter.
        /// </summary>
        void GuardExec(ushort attackid, ushort skillid, eGUARDCODE code)
        {
            if (!G.g_stageTask.m_DamageInfo.m_guardInfo.ContainsKey(code))
            {
                return;
            }

            GuardSkillInfo guardskillinfo = G.g_stageTask.m_DamageInfo.m_guardInfo[code].Find((GuardSkillInfo tmp) => { return tmp.m_attackid == attackid; });
            if (guardskillinfo == null)
            {
                return;
            }

            if (guardskillinfo.m_attackskillid != skillid)
            {
                return;
            }

            LANRIVEX.Tables.Skill agentskill = new LANRIVEX.Tables.Skill(skillid);

            Dictionary<byte, uint> guarddamages = new Dictionary<byte, uint>();
            Dictionary<byte, uint> supportdamages = new Dictionary<byte, uint>();
            foreach (var guarddamage in guardskillinfo.m_main)
            {
                GuardDamagePlay(guarddamage, agentskill.effect_param[0].buff_uncancel, ref guarddamages, ref supportdamages);
            }

            foreach (var guarddamage in guardskillinfo.m_sub)
            {
                GuardDamagePlay(guarddamage, agentskill.effect_param[1].buff_uncancel, ref guarddamages, ref supportdamages);
            }

            float delay = 0.0f;
            //取得ダメージ反映
            foreach (var gd in guarddamages)
            {
                // Zero totals get no damage or popup. Guard popups move the delay on by 0.1, while
                // support popups all use the delay reached after the guard list.
                if (gd.Value <= 0)
                {
                    continue;
                }

                m_units[gd.Key].GuardDamage(gd.Value);
                PlayDamageScore(gd.Key, eEFFECTTYPE.DIRECT_DAMAGE, eSUBATTRIBUTE.NONE, eMARKCATEGORY.NONE, gd.Value, false, delay);
                PlayEffectIcon(gd.Key, eEFFECTTYPE.DIRECT_DAMAGE, true);

                //遅延演出管理 (連続表示)
                delay += 0.1f;
            }

            //肩代わりダメージ反映
            foreach (var sd in supportdamages)
            {
                if (sd.Value <= 0)
                {
                    continue;
                }

                m_units[sd.Key].GuardDamage(sd.Value);
                PlayDamageScore(sd.Key, eEFFECTTYPE.DIRECT_DAMAGE, eSUBATTRIBUTE.NONE, eMARKCATEGORY.NONE, sd.Value, false, delay);
                PlayEffectIcon(sd.Key, eEFFECTTYPE.DIRECT_DAMAGE, true);
            }

            // Boss tired from guarding is computed only when the boss is the main target and is
            // either fainted or has a non-zero faint chance in the tier table.
            if (m_mainTarget == Param.LOCAL_NPCID_BOSS)
            {
                if (!m_units[m_mainTarget].IsFaint() && m_CurrentTurnInfo.m_CurrentTierTable.faint_chance == 0)
                {
                    return;
                }

                //自分LANEのModel
                List<byte> guardncounterlmodel = new List<byte>();
                // Collects the distinct guard ids from the main list, in the order they first
                // appear.
                foreach (var guarddamage in guardskillinfo.m_main)
                {
                    if (guardncounterlmodel.Contains(guarddamage.m_guardid))
                    {
                        continue;
                    }

                    guardncounterlmodel.Add(guarddamage.m_guardid);
                    TriLogger.Log("add guardid:" + guarddamage.m_guardid);
                }



                Skill skillmaster = new Skill(skillid);

                byte totaltired = 0;
                byte onetired = 1;
                byte oldonetired = 0;

                List<eLANETYPE> lanetype = new List<eLANETYPE>();

                foreach (var id in guardncounterlmodel)
                {
                    // Each guard's own command is looked up in the ACTION_GUARD command list by
                    // caster id.
                    Command command = m_DamageInfo.m_commands[ACTION_GUARD].Find((Command tmp) => { return tmp.m_casterid == id; });
                    Skill defenceSkillmaster = new Skill(command.m_skillid);
                    // onetired starts at 1 and adds each guard's tired shield count. oldonetired
                    // adds the tiredness power of each guard's own skill, and that power is also
                    // dropped as faint balls for the guard's id.
                    onetired += m_units[id].Param.GetTiredShieldNum();
                    oldonetired += defenceSkillmaster.tiredness_power;

                    TriLogger.Log("[player guard tired" + ",LocalNpcID:" + id + ",ShieldCount:" + m_units[id].Param.GetTiredShieldNum() + ",PlayerGuardSkillPower:" + defenceSkillmaster.tiredness_power + "]");

                    DropFaintBalls(id, defenceSkillmaster.tiredness_power);
                    lanetype.Add(m_units[id].Lane);
                }

                // Tired is the attack skill's tiredness power times the number of guards times
                // onetired, plus oldonetired. With power 2, two guards holding 0 and 1 tired
                // shields, and guard skill powers of 1 each: onetired is 2, oldonetired is 2, and
                // the result is 2*2*2+2 = 10.
                totaltired = (byte)(skillmaster.tiredness_power * lanetype.Count * onetired + oldonetired);
                totaltired *= (byte)Math.Truncate((float)(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.tiredness_ratio / 100d));

                m_units[Param.LOCAL_NPCID_BOSS].AddTired(totaltired);
                TriLogger.Log("------ Add Guard Tired:" + totaltired + "," + skillmaster.tiredness_power + "," + lanetype.Count + "," + (onetired + oldonetired));

                //余剰ぶんを加算
                if (totaltired > lanetype.Count * (onetired + oldonetired))
                {
                    // Whatever the boss received above guards times (onetired + oldonetired) is
                    // spread as extra faint balls over the guard lanes, at least 1 each. If the
                    // boss received 10 with two guards and onetired + oldonetired at 4, the
                    // surplus is 2 and each lane gets 1.
                    byte lefttired = (byte)(totaltired - (lanetype.Count * (onetired + oldonetired)));
                    byte teamtired = (byte)(lefttired / lanetype.Count);
                    if (teamtired == 0 && lefttired != 0)
                    {
                        teamtired = 1;
                    }


                    foreach (var id in lanetype)
                    {
                        DropFaintBalls(id, teamtired);
                    }
                }
            }
        }

        /// <summary>
        /// Collects the tier shields from next-turn data whose scene matches the code. ShieldExec
        /// uses this list for tier calls.
        /// </summary>
        protected virtual List<ShieldBase> GetSceneShieldListForNextTurn(byte code)
        {
            List<ShieldBase> shields = new List<ShieldBase>();
            foreach (var shield in m_NextTurnInfo.tierCommands.m_shields)
            {
                if (shield.m_scene == code)
                {
                    shields.Add(shield);
                }
            }

            return shields;
        }

        /// <summary>
        /// Collects the shields of the current damage data whose scene matches the code.
        /// </summary>
        protected virtual List<ShieldBase> GetSceneShieldList(byte code)
        {
            List<ShieldBase> shields = new List<ShieldBase>();
            foreach (var shield in m_DamageInfo.m_shields)
            {
                if (shield.m_scene == code)
                {
                    shields.Add(shield);
                }
            }

            return shields;
        }

        //シールド反映
        public virtual void ShieldExec(byte code, byte caster, bool isTier)
        {
            // Fires the shields recorded for one scene code. A non-zero caster limits counter and
            // stun entries to that target id, and heal and rebirth entries to that caster id; 0
            // fires them all. Entries naming units missing from m_units are logged and skipped,
            // and units hit by counters get a dying check at the end.
            List<ShieldBase> shields = new List<ShieldBase>();
            if (isTier)
            {
                shields = GetSceneShieldListForNextTurn(code);
            }
            else
            {
                shields = GetSceneShieldList(code);
            }

            if (shields.Count <= 0)
            {
                return;
            }

            List<byte> damagetargets = new List<byte>();

            //対象のシールドだけ抜き出す
            foreach (var shield in shields)
            {
                switch (shield.m_seffecttype)
                {
                    //カウンター
                    case eEFFECTTYPE.SHIELD_COUNTER:

                        // Each counter deals its damage to the target, shows the popup for its
                        // result type and applies boss-side damage. Damage actually dealt to
                        // boss-side units is summed per target and per lane of the acting unit, so
                        // that tired can be split by lane.
                        CounterShield counter = (CounterShield)shield;
                        float delay = 0.0f;
                        //ターゲット毎にダメージを合算させる
                        Dictionary<byte, Dictionary<eLANETYPE, uint>> targetaddtired = new Dictionary<byte, Dictionary<eLANETYPE, uint>>();
                        foreach (var info in counter.m_infos)
                        {


                            //対象に指定があるのに一致しない場合はスキップ
                            if (caster != 0 && info.m_targetid != caster)
                            {
                                continue;
                            }

                            if (!m_units.ContainsKey(info.m_actionid) || !m_units.ContainsKey(info.m_targetid))
                            {
                                TriLogger.LogError("----- CounterShield Error: No Units:" + info.m_actionid + "," + m_units.ContainsKey(info.m_actionid) + "," + info.m_targetid + "," + m_units.ContainsKey(info.m_targetid));
                                continue;
                            }

                            G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(20564, m_units[info.m_actionid], m_units[info.m_actionid].UnitObject.transform.eulerAngles, EffectScale.Middle));
                            G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(41000, m_units[info.m_targetid], m_units[info.m_actionid].UnitObject.transform.eulerAngles, EffectScale.Middle));

                            // The counter icon shows only for counters from the player's own lane
                            // on a living target.
                            if (m_units[info.m_actionid].Lane == m_myLane && !m_units[info.m_targetid].IsDead())
                            {
                                PlayEffectIcon(info.m_targetid, eEFFECTTYPE.SHIELD_COUNTER, true);
                            }

                            uint ovk = m_units[info.m_targetid].Damaged(info.m_damage);

                            //カウンターシールドのHPバーはない
                            switch (info.m_effecttype)
                            {
                                case eEFFECTTYPE.CRITICAL:
                                    PlayDamageScore(info.m_targetid, info.m_effecttype, eSUBATTRIBUTE.NONE, eMARKCATEGORY.NONE, info.m_damage, false, delay, ovk != 0);

                                    break;
                                case eEFFECTTYPE.INVALID:
                                    PlayInvalidScore(info.m_targetid, eMARKCATEGORY.NONE, false, delay);
                                    break;
                                case eEFFECTTYPE.RESISTANCE:
                                case eEFFECTTYPE.MISS:
                                    PlayMissScore(info.m_targetid, false, delay);
                                    break;
                                default:
                                    switch (info.m_effecttype)
                                    {
                                        case eEFFECTTYPE.DIRECT_DAMAGE:
                                            PlayDamageScore(info.m_targetid, info.m_effecttype, eSUBATTRIBUTE.NONE, eMARKCATEGORY.NONE, info.m_damage, false, delay, ovk != 0);
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                            }

                            if (info.m_bossdamage > 0)
                            {
                                uint ovk2 = m_units[m_mainTarget].BossDamaged(info.m_bossdamage);
                                if (ovk2 > 0)
                                {
                                    PlayDamageScore(m_mainTarget, eEFFECTTYPE.DIRECT_DAMAGE, eSUBATTRIBUTE.NONE, eMARKCATEGORY.NONE, info.m_bossdamage, false, delay, true);
                                }
                            }

                            damagetargets.Add(info.m_targetid);

                            //実際に与えたダメージを計算
                            if (info.m_targetid >= Param.LOCAL_NPCID_BOSS)
                            {
                                eLANETYPE addtargetlane = m_units[info.m_actionid].Lane;

                                if (targetaddtired.ContainsKey(info.m_targetid))
                                {
                                    if (targetaddtired[info.m_targetid].ContainsKey(addtargetlane))
                                    {
                                        targetaddtired[info.m_targetid][addtargetlane] += (ovk <= 0) ? info.m_damage : info.m_damage - ovk;
                                    }
                                    else
                                    {
                                        targetaddtired[info.m_targetid].Add(addtargetlane, (ovk <= 0) ? info.m_damage : info.m_damage - ovk);
                                    }
                                }
                                else
                                {
                                    Dictionary<eLANETYPE, uint> addtarget = new Dictionary<eLANETYPE, uint>();
                                    addtarget.Add(addtargetlane, (ovk <= 0) ? info.m_damage : info.m_damage - ovk);

                                    targetaddtired.Add(info.m_targetid, addtarget);
                                }
                            }

                            //遅延演出管理 (連続表示)
                            delay += 0.1f;
                        }

                        // For each target, tired comes from its summed damage against the boss's
                        // max HP. It is then split across lanes by share of that damage, with at
                        // least 1 per lane when tired is non-zero. With 300 and 100 from two lanes
                        // and tired 5, the lanes get 3 and 1.
                        byte totaltired = 0;
                        foreach (var ownerdamage in targetaddtired)
                        {
                            uint tatgetdamage = 0;
                            foreach (var lanetarget in ownerdamage.Value)
                            {
                                tatgetdamage += lanetarget.Value;
                            }

                            byte firsttired = m_units[ownerdamage.Key].GetAddTired(tatgetdamage, m_units[Param.LOCAL_NPCID_BOSS].Param.Attributes.max_hp, true);
                            totaltired += firsttired;

                            foreach (var lanetarget in ownerdamage.Value)
                            {
                                float bloodratio = (float)lanetarget.Value / (float)tatgetdamage;

                                byte lanetired = (byte)(firsttired * bloodratio);
                                if (lanetired == 0 && firsttired != 0)
                                {
                                    lanetired = 1;
                                }

                                DropFaintBalls(lanetarget.Key, lanetired);
                            }
                        }

                        if (totaltired > 0)
                        {
                            m_units[Param.LOCAL_NPCID_BOSS].AddTired(totaltired);
                        }

                        break;
                    //回復パッシブ
                    case eEFFECTTYPE.SHIELD_HEAL:
                        {
                            HealShield heal = (HealShield)shield;
                            // Heal popups start at a delay of 0.5 and are spaced 0.1 apart.
                            float delay2 = 0.5f;
                            foreach (var info in heal.m_infos)
                            {
                                //対象に指定があるのに一致しない場合はスキップ
                                if (caster != 0 && info.m_casterLocalNpcID != caster)
                                {
                                    continue;
                                }


                                if (!m_units.ContainsKey(info.m_actionid))
                                {
                                    TriLogger.LogError("----- HealShield Error: No Units:" + info.m_actionid + "," + m_units.ContainsKey(info.m_actionid));
                                    continue;
                                }

                                G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(20500, m_units[info.m_actionid], m_units[info.m_actionid].UnitObject.transform.eulerAngles, EffectScale.Middle));
                                G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(8200, m_units[info.m_actionid], m_units[info.m_actionid].UnitObject.transform.eulerAngles, EffectScale.Middle));


                                m_units[info.m_actionid].Healed(info.m_heal);

                                PlayHealScore(info.m_actionid, info.m_heal, false, delay2);
                                //遅延演出管理 (連続表示)
                                delay2 += 0.1f;
                            }
                        }
                        break;
                    //回復パッシブ
                    case eEFFECTTYPE.SHIELD_REBIRTH:
                        {
                            RebirthShield rebirth = (RebirthShield)shield;
                            float delay2 = 0.5f;
                            foreach (var info in rebirth.m_infos)
                            {
                                //対象に指定があるのに一致しない場合はスキップ
                                if (caster != 0 && info.m_casterLocalNpcID != caster)
                                {
                                    continue;
                                }


                                if (!m_units.ContainsKey(info.m_actionid) || !m_units.ContainsKey(info.m_targetid))
                                {
                                    TriLogger.LogError("----- RebirthShield Error: No Units:" + info.m_actionid + "," + m_units.ContainsKey(info.m_actionid) + "," + info.m_targetid + "," + m_units.ContainsKey(info.m_targetid));
                                    continue;
                                }

                                G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(20500, m_units[info.m_actionid], m_units[info.m_actionid].UnitObject.transform.eulerAngles, EffectScale.Middle));
                                G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(8330, m_units[info.m_targetid], m_units[info.m_actionid].UnitObject.transform.eulerAngles, EffectScale.Middle));

                                // Revives the target with the heal amount and max HP carried in
                                // the shield info.
                                m_units[info.m_targetid].Rebirth(info.m_heal, info.m_maxhp);

                                PlayHealScore(info.m_targetid, info.m_heal, false, delay2);
                                //遅延演出管理 (連続表示)
                                delay2 += 0.1f;
                            }
                        }
                        break;
                    //智天使のシールド
                    case eEFFECTTYPE.SHIELD_STUN:
                        // Stun shields put the stun debuff from the shield info on the target.
                        // They deal no damage and do not add the target to the dying check.
                        StunShield stun = (StunShield)shield;
                        foreach (var info in stun.m_infos)
                        {
                            //対象に指定があるのに一致しない場合はスキップ
                            if (caster != 0 && info.m_targetid != caster)
                            {
                                continue;
                            }

                            if (!m_units.ContainsKey(info.m_actionid) || !m_units.ContainsKey(info.m_targetid))
                            {
                                TriLogger.LogError("----- StunShield Error: No Units:" + info.m_actionid + "," + m_units.ContainsKey(info.m_actionid) + "," + info.m_targetid + "," + m_units.ContainsKey(info.m_targetid));
                                continue;
                            }

                            G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(20596, m_units[info.m_actionid], m_units[info.m_actionid].UnitObject.transform.eulerAngles, EffectScale.Middle));
                            G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(12392, m_units[info.m_targetid], m_units[info.m_actionid].UnitObject.transform.eulerAngles, EffectScale.Middle));

                            PlayEffectIcon(info.m_targetid, info.m_effecttype, false);

                            if (m_units[info.m_actionid].Lane == m_myLane && !m_units[info.m_targetid].IsDead())
                            {
                                PlayEffectIcon(info.m_targetid, eEFFECTTYPE.SHIELD_STUN, false);
                            }

                            m_units[info.m_targetid].AddDeBuff(info.m_effecttype, info.m_turn, false, false);
                        }

                        break;
                }
            }

            //念のため
            foreach (var target in damagetargets.Distinct())
            {
                // Each counter target is checked for dying once, with duplicates removed.
                if (!m_units.ContainsKey(target))
                {
                    continue;
                }

                m_units[target].CheckDying();
            }
        }

        /// <summary>
        /// An attacker id of 0 stands for the player's own lane.
        /// </summary>
        eLANETYPE GetDropLaneIndex(byte attacker)
        {
            if (attacker == 0) return m_myLane;
            else return m_units[attacker].Lane;
        }

        /// <summary>
        /// Turns the attacker id into a lane through GetDropLaneIndex, then uses the lane overload.
        /// </summary>
        void DropFaintBalls(byte attacker, byte faintParam)
        {
            DropFaintBalls(GetDropLaneIndex(attacker), faintParam);
        }

        /// <summary>
        /// Drops nothing outside boss stages, for a zero amount, or while the boss is fainted.
        /// Balls are dropped between the boss body and the lane root. The count is half the amount
        /// rounded down, with a minimum of 1, so 5 gives 2 and 1 gives 1.
        /// </summary>
        void DropFaintBalls(eLANETYPE attackerLane, byte faintParam)
        {
            if (!IsBoss || faintParam == 0 || m_units[Param.LOCAL_NPCID_BOSS].IsFaint())
            {
                return;
            }

            Vector3 pos1 = m_playerLaneRoot[attackerLane].transform.position;
            Vector3 pos2 = m_units[Param.LOCAL_NPCID_BOSS].GetNodeTransform(eMODELNODES.BODY).position;
            byte div = (byte)(faintParam / 2);
            if (div == 0) div = 1;
            m_faintBallController.DropBalls(pos2, pos1, div);
        }

        /// <summary>
        /// Privavan counts as invoked as soon as the damage info holds any privavan damage.
        /// </summary>
        public virtual bool IsInvokedPrivaVan { get { return G.g_stageTask.m_DamageInfo.m_privavanDamage.Count > 0; } }

        /// <summary>
        /// Team checks for team battles. The base class answers false for every team.
        /// </summary>
        public virtual bool IsFormationPrivaVanForTeam(eTEAM team)
        {
            return false;
        }

        public virtual bool IsInvokedPrivaVanForTeam(eTEAM team)
        {
            return false;
        }

        //トリリンクコンテンツでだけコントローラでオーバーライドするやつ
        public virtual void PlayPrivavanComboEffectForCenter(ushort effectId)
        {
            // Plays at the world root with no rotation.
            G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(effectId, m_objs[eGOBJID.BASE_TRANS].transform, Vector3.zero, EffectScale.Middle));
        }

        public void PlayPrivavanComboEffectForCamera(ushort effectId)
        {
            // Anchors to the object named DistanceCorrector, found by name on each call.
            G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(effectId, GameObject.Find("DistanceCorrector").transform, Vector3.zero, EffectScale.Middle));
        }

        //トリリンクコンテンツでだけコントローラでオーバーライドするやつ
        public virtual ushort PlayPrivavanComboEffectCenterForArena(byte targetid, ushort effectId)
        {
            // The base class starts nothing and returns 0.
            return 0;
        }

        /// <summary>
        /// Attaches to the lane root, which must exist for that lane.
        /// </summary>
        public void PlayPrivavanComboEffectForLane(ushort effectId, eLANETYPE lane)
        {
            G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(effectId, m_playerLaneRoot[lane].transform, Vector3.zero, EffectScale.Middle));
        }

        /// <summary>
        /// Ids not in m_units are ignored. Otherwise the effect attaches to the unit object.
        /// </summary>
        public void PlayPrivavanComboEffectForCharacter(ushort effectId, byte target)
        {
            if (!m_units.ContainsKey(target))
            {
                return;
            }

            G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(effectId, m_units[target].UnitObject.transform, Vector3.zero, EffectScale.Middle));
        }

        //トリリンクコンテンツでだけコントローラでオーバーライドするやつ
        public virtual void PlayPrivavanInvokeAction(byte Obelisk, bool IsPrivavan)
        {
        }

        /// <summary>
        /// Applies the combo damage per target from m_DamageInfo, with popups 0.1 apart. It does
        /// nothing unless both the damage list and the caster list are non-empty. Sleep is removed
        /// from a hit target, and boss-side damage goes to m_mainTarget, with a popup only on
        /// overkill.
        /// </summary>
        public virtual void PrivavanComboExec()
        {
            if (m_DamageInfo.m_privavanDamage.Count <= 0)
            {
                TriLogger.LogW("Privavan Combo Damage None");
                return;
            }

            if (m_DamageInfo.m_privavanCasters.Count <= 0)
            {
                TriLogger.LogW("Privavan Caster None");
                return;
            }

            float delay = 0.0f;
            foreach (var privavan in m_DamageInfo.m_privavanDamage)
            {
                // Privavan damage is applied before the score, so the overkill flag reflects this
                // hit.
                uint ovk = m_units[privavan.Key].Damaged(privavan.Value.m_damage);
                if (m_units[privavan.Key].Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON))
                {
                    m_units[privavan.Key].DeBuffOff(eEFFECTTYPE.SLEEP_ON);
                }

                switch (privavan.Value.m_effectType)
                {
                    case eEFFECTTYPE.CRITICAL:
                        PlayDamageScore(privavan.Key, privavan.Value.m_effectType, eSUBATTRIBUTE.NONE, eMARKCATEGORY.NONE, privavan.Value.m_damage, false, delay, ovk != 0);

                        break;
                    case eEFFECTTYPE.INVALID:
                        PlayInvalidScore(privavan.Key, eMARKCATEGORY.NONE, false, delay);
                        break;
                    case eEFFECTTYPE.RESISTANCE:
                    case eEFFECTTYPE.MISS:
                        PlayMissScore(privavan.Key, false, delay);
                        break;
                    default:
                        switch (privavan.Value.m_effectType)
                        {
                            case eEFFECTTYPE.DIRECT_DAMAGE:
                                PlayDamageScore(privavan.Key, privavan.Value.m_effectType, eSUBATTRIBUTE.NONE, eMARKCATEGORY.NONE, privavan.Value.m_damage, false, delay, ovk != 0);
                                break;
                            default:
                                break;
                        }
                        break;
                }

                if (privavan.Value.m_bossdamage > 0)
                {
                    uint ovk2 = m_units[m_mainTarget].BossDamaged(privavan.Value.m_bossdamage);
                    if (ovk2 > 0)
                    {
                        PlayDamageScore(m_mainTarget, eEFFECTTYPE.DIRECT_DAMAGE, eSUBATTRIBUTE.NONE, eMARKCATEGORY.NONE, privavan.Value.m_bossdamage, false, delay, true);
                    }
                }

                //遅延演出管理 (連続表示)
                delay += 0.1f;
            }
        }

        public virtual void PrivavanComboExecForTeam(eTEAM team)
        {
        }

        /// <summary>
        /// Looks up the stage or arena row and creates the matching enemy UI and target line
        /// controllers. A missing row returns false, and OnAddTask then stops before the UI
        /// managers are created.
        /// </summary>
        bool initialize()
        {
            TriLogger.Log("StageTaskBase.initialize:" + m_stageid);

            if (IsArena == true)
            {
                if (!G.arenaDataHolder.ContainsKey(m_stageid))
                {
                    return false;
                }

                arenaData = ArenaData.Get(m_stageid);
                LimitTurn = arenaData.limit_turn;
                m_enemies = new ArenaEnemyUIController();
                TargetLine = new ArenaTargetLineController();
            }
            else
            {
                if (!G.stageDataHolder.ContainsKey(m_stageid))
                {
                    return false;
                }

                m_stage = StageData.Get(m_stageid);
                // The row's limit_turn applies to boss stages and to every stage type other than
                // ZAKO_RAID. Lesser ZAKO_RAID stages use ZAKO_RAID_LIMIT_TURN.
                LimitTurn = IsBoss || m_stage.stage_type != eSTAGETYPE.ZAKO_RAID ? m_stage.limit_turn : ZAKO_RAID_LIMIT_TURN;
                m_enemies = new EnemyUIController();
                TargetLine = new TargetLineController();
            }

            m_isSuggest = true;
            return true;
        }

        public override string ToString()
        {
            return base.ToString() + " loadState:" + m_loadState;
        }

        /// <summary>
        /// The UI and sprite effect managers exist before OnAddEvent runs, so subclasses can use
        /// them there.
        /// </summary>
        public override void OnAddTask()
        {
            TriLogger.Log("StageTask:OnAddTask");
            if (!initialize())
            {
                TriLogger.LogError("initialize error!!!");
                return;
            }

            m_uiManager = new UIManager();
            m_spriteEffectManager = new LANRIVEX.Managers.SpriteEffectManager();

            OnAddEvent();
        }


        /// <summary>
        /// Registers this task as G.g_stageTask after the subclass hook. Code that goes through
        /// G.g_stageTask, such as the effect, guard and action helpers, depends on this
        /// registration.
        /// </summary>
        public override void OnInitialize()
        {
            OnInitializeEvent();
            G.g_stageTask = this;

        }


        /// <summary>
        /// Tears down in order: enemy models, the subclass hook, units, field, lane roots, created
        /// objects, gaze markers, prefab groups, faint balls, result controller and UI. The global
        /// registration is cleared last, just before the base release.
        /// </summary>
        public override void OnRelease()
        {
            TriLogger.Log("StageTask:OnRelease");
            foreach (var enemy in m_enemyUnits)
            {
                MonsterModel monster = (MonsterModel)enemy;
                if (monster != null)
                {
                    monster.Delete();
                }
            }

            OnReleaseEvent();
            // The camera group belongs to GameMainObject. Clearing the entry first makes the null
            // check in the destroy loop below skip it.
            m_objs[eGOBJID.CAMERA_ANIMATION_TRANS] = null;

            foreach (var unit in m_units.Values)
            {
                unit.Delete();
            }

            // フィールド
            if (m_fieldModel != null) m_fieldModel.Delete();

            foreach (var obj in m_playerLaneRoot.Values)
            {
                GameObject.Destroy(obj);
            }

            foreach (var obj in m_objs.Values)
            {
                if (obj != null) GameObject.Destroy(obj);
            }

            // Gaze markers are reached through G.g_stageTask, which still points at this task
            // until it is cleared below.
            foreach (var obj in G.g_stageTask.gazeLanes.Values)
            {
                GameObject.Destroy(obj);
            }

            DestroyGameObject(m_cameraInfoStages);
            DestroyGameObject(m_laneGroup);
            DestroyGameObject(m_intervalGroup);

            if (m_faintBallController != null)
            {
                m_faintBallController.OnRelease();
                m_faintBallController = null;
            }

            if (ArenaFaintBallController != null)
            {
                foreach (var controller in ArenaFaintBallController.Values)
                {
                    controller.OnRelease();
                }
            }

            if (resultControl != null)
            {
                resultControl.Cleanup();
            }

            m_uiManager.cleanUp();

            G.g_stageTask = null;

            base.OnRelease();
        }

        /// <summary>
        /// Destroys the whole game object behind a component; a null component is skipped.
        /// </summary>
        void DestroyGameObject(MonoBehaviour behaviour)
        {
            if (behaviour != null)
            {
                GameObject.Destroy(behaviour.gameObject);
            }
        }

        /// <summary>
        /// Updates the field and every unit. Expired non-boss units are then removed from
        /// m_enemyUnits, m_enemyGroupList and m_units after the loop, because a dictionary cannot
        /// change while it is being enumerated. Boss units stay even when expired.
        /// </summary>
        public override void OnLateUpdate()
        {
            if (m_fieldModel != null) m_fieldModel.LateUpdate();

            List<UnitModel> expires = new List<UnitModel>();
            foreach (var unit in m_units.Values)
            {
                unit.LateUpdate();
                if (unit.State == eUNITSTATE.EXPIRE)
                {
                    if (unit.Param.NpcType == eNPCTYPE.BOSS)
                    {
                        continue;

                    }

                    expires.Add(unit);
                }
            }

            foreach (var monster in expires)
            {
                m_enemyUnits.Remove(monster);
                m_enemyGroupList.Remove(monster);
                m_units.Remove(monster.LocalNpcID);
            }

            if (m_effectManager != null) m_effectManager.LateUpdate();

            m_spriteEffectManager.LateUpdate();
            m_uiManager.LateUpdate();

            // While a direction plays, OnLateDirection runs in place of both the common battle
            // step and the subclass update.
            if (m_directionState == eDIRECTIONSTATE.NONE)
            {
                CommonLateUpdate();
                OnLateUpdateEvent();
            }
            else
            {
                OnLateDirection();
            }
        }

        // セットアップ

        //カメラポジション
        public void LoadCameraGroup(ushort cameraGroupId)
        {
            // Loads the camera group, then the lane group it names, then the interval group the
            // lane group names. It then applies the normal lane positions, zako positions and
            // intervals, all of which depend on these three being loaded.
            m_cameraInfoStages = PrefabLoader.loadCameraGroup(cameraGroupId);

            //キャラクターポジション・アングル情報の取得
            m_laneGroup = PrefabLoader.loadLaneGroup(m_cameraInfoStages.laneGroupId);
            m_intervalGroup = PrefabLoader.loadIntervalGroup(m_laneGroup.intervalGroupId);
            applyPlayerLanePositions(eLANEINDEX.NORMAL);
            applyZakoLanePositions();
            applyPlayerIntervals();
            applyZakoIntervals();
        }

        /// <summary>
        /// Applies the normal interval to each character of one lane. Lanes without a player are
        /// skipped.
        /// </summary>
        void applyPlayerIntervalsOfLane(eLANETYPE lane)
        {
            if (!m_players.ContainsKey(lane))
            {
                return;
            }

            foreach (var player in m_players[lane].characters.Values)
            {
                player.ApplyInterval(eINTERVALINDEX.NORMAL);
            }
        }

        void applyPlayerIntervals()
        {
            foreach (eLANETYPE lane in m_players.Keys)
            {
                applyPlayerIntervalsOfLane(lane);
            }
        }

        /// <summary>
        /// Only lesser enemies in m_enemyGroupList are placed on zako intervals. Null entries and
        /// other NPC types are skipped.
        /// </summary>
        void applyZakoIntervals()
        {
            foreach (var model in m_enemyGroupList)
            {
                if (model == null)
                {
                    continue;
                }

                if (model.Param.NpcType != eNPCTYPE.LESSER)
                {
                    continue;
                }

                SetLesserIntervalPos(model);
            }
        }

        /// <summary>
        /// Replaces the camera group entry with the object returned by the attach call.
        /// </summary>
        public virtual void LoadCameraAnimations(ushort cameraGroupId)
        {
            m_objs[eGOBJID.CAMERA_ANIMATION_TRANS] = PrefabLoader.CameraAnimationAttach(cameraGroupId, m_objs[eGOBJID.CAMERA_ANIMATION_TRANS]);
        }

        /// <summary>
        /// The voice flag follows isPrivavanComboActive whenever a model is given. Motion and the
        /// sphere effect on the caster play only when the combo is active.
        /// </summary>
        public void PrivavanComboActivate(PlayerModel playerModel, bool isPrivavanComboActive, Command command, ushort playerSphereEffectId)
        {
            if (playerModel != null)
            {
                playerModel.SetPrivavanVoiceActive(isPrivavanComboActive);
            }

            if (isPrivavanComboActive && playerModel != null)
            {
                playerModel.SetPrivavanMotionActive();

                G.g_stageTask.PlayPrivavanComboEffectForCharacter(playerSphereEffectId, command.m_casterid);
            }
        }

        /// <summary>
        /// Hooks for subclasses. The base versions neither read nor change any state.
        /// </summary>
        public virtual void ForceUpdateNextTurnParameter()
        {
        }

        public virtual void ForceUpdateHpBuff()
        {
        }

        public virtual void OnPushBet(eUILANE UILane)
        {
        }

        /// <summary>
        /// The base class reports success without creating anything.
        /// </summary>
        public virtual bool CreateLesserGroup()
        {
            return true;
        }

        public virtual bool CreateEnemyGroup()
        {
            return true;
        }

        /// <summary>
        /// The base class reports that no cut-in started.
        /// </summary>
        public virtual bool StartCutin()
        {
            return false;
        }

        public virtual void EndCutin()
        {

        }

        /// <summary>
        /// HandleMessage calls this for every message, before its load check.
        /// </summary>
        protected virtual void HandleNetworkEvent(Message message)
        {

        }

        public virtual void SetOtherPlayerTarget()
        {

        }

        /// <summary>
        /// The base class only logs the string.
        /// </summary>
        public virtual void SendDebugString(string str)
        {
            TriLogger.Log(str);
        }

        public virtual void FinishTurnEnd()
        {

        }

        public virtual void NextReady()
        {

        }

        /// <summary>
        /// Has an effect only while waiting for the result response. It moves on to the release
        /// state and records that the end was pushed.
        /// </summary>
        public virtual void OnPushResultEnd()
        {
            if (m_stageState == eSTAGESTATE.WAITING_FOR_RESULT_RESPONSE)
            {
                m_stageState = eSTAGESTATE.WAITING_FOR_RELEASE;
                m_isPushEnd = true;
            }
        }

        /// <summary>
        /// Plays the button sound and toggles auto. Switching auto on also closes the footer's
        /// shuffle tween.
        /// </summary>
        public virtual void OnPushAuto()
        {
            G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);

            if (m_isAuto)
            {
                m_isAuto = false;
            }
            else
            {
                BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.CLOSE);
                m_isAuto = true;
            }
        }


        // バトルイベント演出

        public virtual IEnumerator BossSpawnDirection(Action action = null) { yield break; }
        /// <summary>
        /// The base versions of these direction coroutines end at once without invoking action.
        /// </summary>
        public virtual IEnumerator WipeCloseDirection(Action action = null) { yield break; }
        public virtual IEnumerator WipeOpenDirection(Action action = null) { yield break; }
        public virtual IEnumerator SkillDealRendition(Action action = null) { yield break; }
        public virtual void PlayBossDieDirection() { }
        public virtual IEnumerator DieDirectionCleanup(Action action = null) { yield break; }
        public virtual IEnumerator BossDieDirection(Action action = null) { yield break; }
        public virtual IEnumerator WinDirection(Action action = null) { yield break; }
        public virtual IEnumerator WinPause(Action action = null) { yield break; }
        public virtual IEnumerator GoodJobDirection(Action action = null) { yield break; }

        public virtual IEnumerator BattleEvent_WipeClose(Action action) { yield break; }
        public virtual IEnumerator BattleEvent_WipeOpen(Action action) { yield break; }

        public virtual IEnumerator MoveStandbyDirection(Action action = null)
        {
            yield break;
        }

        public virtual IEnumerator MoveDirection(Action action = null)
        {
            yield break;
        }

        public virtual void StageChangeStandbyDirection(bool isCallApi)
        {

        }

        public virtual IEnumerator PlayBattleScenario(ushort scenarioId, Action action)
        {
            yield break;
        }



        public virtual IEnumerator PlayersComeRunning(Action action)
        {
            yield break;
        }
        public virtual IEnumerator CharacterComeRunning(byte npcid, Action action)
        {
            yield break;
        }

        //共通関数
        public virtual bool IsBet(eUILANE UILane)
        {
            return false;
        }

        /// <summary>
        /// Returns null when the player's own lane has no controller.
        /// </summary>
        public virtual PlayerController GetMyPlayerController()
        {
            if (m_players == null)
            {
                return null;
            }

            if (!m_players.ContainsKey(m_myLane))
            {
                return null;
            }

            return m_players[m_myLane];
        }

        public virtual List<PlayerController> GetPlayersController()
        {
            if (m_players == null)
            {
                return null;
            }

            return m_players.Values.ToList<PlayerController>();
        }

        /// <summary>
        /// Finds the controller that owns the character with this local id by scanning every
        /// player; returns null when none matches.
        /// </summary>
        public virtual PlayerController GetPlayerController(byte npcid)
        {
            foreach (var controller in m_players.Values)
            {
                foreach (var model in controller.characters.Values)
                {
                    if (model.LocalNpcID == npcid)
                    {
                        return controller;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Matches on the UI lane in each player's user info, not on the dictionary's lane key.
        /// </summary>
        public virtual PlayerController GetPlayerFromUI(eUILANE uilane)
        {
            foreach (var player in m_players.Values)
            {
                if (player.userinfo.uilane == uilane)
                {
                    return player;
                }
            }

            return null;
        }

        public virtual PlayerController GetPlayerFromLane(eLANETYPE lane)
        {
            if (m_players == null)
            {
                return null;
            }

            if (!m_players.ContainsKey(lane))
            {
                return null;
            }

            return m_players[lane];
        }

        /// <summary>
        /// True when either count is missing, or when the hits counted this turn equal the hits
        /// m_DamageInfo expects. With 3 expected and 2 counted it returns false.
        /// </summary>
        public virtual bool IsEndDamage(byte target)
        {
            if (!m_CurrentTurnInfo.CurrentPlayerDamageNums.ContainsKey(target))
            {
                return true;
            }

            if (!m_DamageInfo.PlayerDamageNums.ContainsKey(target))
            {
                return true;
            }

            return (m_CurrentTurnInfo.CurrentPlayerDamageNums[target] == m_DamageInfo.PlayerDamageNums[target]);
        }

        /// <summary>
        /// True when a living character of any player is still acting.
        /// </summary>
        public virtual bool IsAction()
        {
            foreach (var player in G.g_stageTask.m_players.Values)
            {
                foreach (var model in player.characters.Values)
                {
                    if (model.IsDead())
                    {
                        continue;
                    }

                    if (model.IsAction())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the stored list for the lane itself rather than a copy, or a new empty list when
        /// the lane has no entry.
        /// </summary>
        public virtual List<eLANETYPE> GetBetInfo(eLANETYPE lane, byte localNpcID)
        {
            if (!m_CurrentTurnInfo.CurrentBets.ContainsKey(lane))
            {
                return new List<eLANETYPE>();
            }

            return m_CurrentTurnInfo.CurrentBets[lane];
        }

        /// <summary>
        /// Skips the player's own entry. It returns true when every other player is an NPC, which
        /// includes the case where there are no other players.
        /// </summary>
        public virtual bool IsAllNpc()
        {
            bool ret = true;
            foreach (PlayerController player in GetPlayersController())
            {
                if (player.userinfo.isMine)
                {
                    continue;
                }

                if (!player.userinfo.isNpc)
                {
                    ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Team and obelisk queries return empty defaults in the base class: 0, null, false or
        /// eTEAM.NONE.
        /// </summary>
        public virtual byte GetMyPlayerFrontCharacterID()
        {
            return 0;
        }

        //自分のチーム名情報を取得
        public virtual TeamInfo GetMyTeam()
        {
            return null;
        }

        //相手のチーム名情報を取得
        public virtual TeamInfo GetEnemyTeam()
        {
            return null;
        }

        public virtual PlayerController GetEnemyPlayerFromUI(eUILANE uilane)
        {
            return null;
        }

        public virtual PlayerController GetEnemyPlayerFromLane(eLANETYPE lane)
        {
            return null;
        }

        public virtual List<PlayerController> GetEnemiesController()
        {
            return null;
        }

        public virtual byte GetFriendObelisk()
        {
            return 0;
        }

        public virtual byte GetEnemyObelisk()
        {
            return 0;
        }

        public virtual void Exchange()
        {

        }

        public virtual bool IsObeliskAction()
        {
            return false;
        }

        public virtual ObeliskInfo GetObelisk(byte npcid)
        {
            return null;
        }

        public virtual bool IsMyTeamMember(byte LocalNpcID)
        {
            return false;
        }

        public virtual eTEAM GetMyTeamID()
        {
            return eTEAM.NONE;
        }

        public virtual eTEAM GetEnemyTeamID()
        {
            return eTEAM.NONE;
        }

        public virtual byte GetMyTeamGuardNum()
        {
            return 0;
        }

        public virtual byte GetEnemyTeamGuardNum()
        {
            return 0;
        }

        public virtual Transform GetMyTeamLane(eLANETYPE lane)
        {
            return null;
        }

        public virtual Transform GetEnemyTeamLane(eLANETYPE lane)
        {
            return null;
        }

        public virtual GameObject GetMyTeamTargetNode(eLANETYPE lane)
        {
            return null;
        }

        public virtual GameObject GetEnemyTeamTargetNode(eLANETYPE lane)
        {
            return null;
        }

        //待ちメッセージを変更するためのメソッド
        protected virtual void SetWaiting()
        { }

        //バトル中に再接続が起こったかどうかを判定するメソッド
        protected virtual bool IsReconnect()
        {
            return false;
        }

        //リザルトへ移動する準備を行うためのメソッド
        protected virtual void GotoResult()
        { }

        public virtual void GotoLobby()
        { }

        //切断情報リクエスト送信メソッド
        protected virtual void RejoinRequest()
        { }

        //再接続(部屋に再入室)リクエスト送信メソッド
        protected virtual void ReconnectRequest()
        { }

        public virtual void SkipModalClose()
        { }

        /// <summary>
        /// While loading is incomplete in WAITING_FOR_LOAD, it returns false. A load error sends
        /// the stage to the arena or normal result state; otherwise LoadStageData is polled again.
        /// Once loading is done, it waits until every unit reports IsInGame.
        /// </summary>
        protected bool CanStartPlaying()
        {
            if (m_loadState != eSTAGELOADSTATE.LOAD_COMPLETE && m_stageState == eSTAGESTATE.WAITING_FOR_LOAD)
            {
                if (m_loadState == eSTAGELOADSTATE.LOAD_ERROR)
                {
                    if (IsArena == true)
                    {
                        m_stageState = eSTAGESTATE.WAITING_FOR_RESULT_ARENA;
                    }
                    else
                    {
                        m_stageState = eSTAGESTATE.WAITING_FOR_RESULT;
                    }
                    return false;
                }
                LoadStageData();
                return false;
            }

            foreach (var unit in m_units.Values)
            {
                if (!unit.IsInGame())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Plays the jingle, stops the music, and removes the battle UI, effects and battle root
        /// panel, then records that the end was pushed. BattleHeader, PlayerHpBuffGauge and
        /// CommandInput must already exist.
        /// </summary>
        public void ShowLoseResult()
        {
            G.audioManager.PlaySE(3006, eSOUNDPRIORITY.JINGLE_SE);
            G.audioManager.StopBGM();

            BattleHeader.BattleStatus.ForceClose();
            BattleHeader.SetMenuActive(false);
            BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.CLOSE);
            m_effectManager.CleanUp();
            m_spriteEffectManager.CleanUp();
            m_uiManager.remove(m_uiids[eUIID.BATTLE_ROOT]);
            PlayerHpBuffGauge.CleanUp();
            CommandInput.CleanUp();

            G.g_stageTask.m_isPushEnd = true;
        }

        /// <summary>
        /// Per-frame stage state machine shared by the stage types; OnLateUpdate calls it while no
        /// direction is playing.
        /// </summary>
        protected void CommonLateUpdate()
        {
            switch (m_stageState)
            {
                case eSTAGESTATE.WAITING_FOR_LOAD:
                    if (CanStartPlaying())
                    {
                        StartPlaying();
                    }

                    break;
                case eSTAGESTATE.WAITING_FOR_NEXT_TURN:
                case eSTAGESTATE.PLAYING:
                    // m_regionBreakDropController and m_LeadLog are used here without checks, so
                    // LoadCommonUI must have run before play starts.
                    if (m_battle != null)
                    {
                        m_battle.LateUpdate();
                    }
                    m_regionBreakDropController.LateUpdate();
                    m_LeadLog.LateUpdate();

                    // Battle tips update only in non-arena training stages while IsBoss is set.
                    if (!IsArena && m_stage.stage_type == eSTAGETYPE.TRAINING && IsBoss)
                    {
                        m_BattleTipsController.LateUpdate();
                    }

                    // ゲームが終了していなくて、PhaseControllerが退避させており、
                    // しかも、次へ移る条件が整っている時に、次の処理(JudgeGameEnd())へ移行する.
                    if (!JudgeGameEnd() && m_battle != null && m_battle.IsFinished())
                    {
                        m_battle.Next();
                    }
                    break;
                case eSTAGESTATE.WAITING_FOR_FEATUREGUIDE:
                    break;
                // Runs for a single frame. It clears effects and battle UI, builds the result
                // screen data and controller, moves straight to WAITING_FOR_RELEASE, and adds the
                // rewards in m_result to the inventories and user info, including stamina and the
                // max stamina for the new level.
                case eSTAGESTATE.WAITING_FOR_RESULT:
                    //ステージ共通――ここから
                    //エフェクト削除
                    m_effectManager.CleanUp();
                    m_spriteEffectManager.CleanUp();
                    
                    m_uiManager.remove(m_uiids[eUIID.BATTLE_ROOT]);
                    PlayerHpBuffGauge.CleanUp();

                    // The result screen receives the player's non-leader characters, the stage
                    // result, the portal matching flag and whether the battle transition is
                    // skipped.
                    battleResultData = new UIBattleResultData(m_result, m_stage, getNonLeaderModelList(), m_stageResult, m_args.m_isPortalMatching, IsTransitionSkipBattle());
                    resultControl = new BattleResultController(battleResultData);
                    m_stageState = eSTAGESTATE.WAITING_FOR_RELEASE;

                    G.ItemInventory.AddInventory(m_result.m_items);
                    G.ItemInventory.AddInventory(m_result.m_breakItems);
                    G.StackedItemInventory.AddInventory(m_result.m_stackeditems);
                    G.StackedItemInventory.AddInventory(m_result.m_breakStackedItems);
                    G.StackedItemInventory.AddInventory(m_result.m_monoliths);

                    BattleResultController.UpdateStageConsumeItems(m_stage.boss_stage_id);

                    Debug.Log("[アイテム] Item:" + string.Join(",", G.ItemInventory.GetItems().Select(x => x.ToString()).ToArray()));
                    Debug.Log("[アイテム] StackedItem:" + string.Join(",", G.StackedItemInventory.GetItems().Select(pair => pair.ToString()).ToArray()));

                    string logforUser = "Task:逆順 : アイテム:GemInventory:AddInventory m_result.m_gems:" + " m_result.m_gems.Count:" + m_result.m_gems.Count;
                    TriLogger.Log(logforUser);

                    G.JewelInventory.AddInventory(m_result.m_gems);

                    // ユーザー情報更新
                    // 武器カタログの報酬と進化素材
                    G.UserInfo.AddItems(m_result.m_normRewardItems);

                    // スタミナ更新
                    G.UserInfo.stamina = m_result.m_stamina;

                    var baseMaster = UserBaseData.Get(m_result.m_after.m_level);
                    G.UserInfo.maxStamina = baseMaster.max_stamina;
                    //ステージ共通――ここまで
                    break;
                // Keeps time at normal speed while the result controller runs. When the controller
                // is missing or done, the stage hands over to the quest task and sets the state to
                // NONE, so this branch runs its hand-off once.
                case eSTAGESTATE.WAITING_FOR_RELEASE:
                    Time.timeScale = 1.0f;
                    if (resultControl != null)
                    {
                        resultControl.OnLateUpdate();
                    }

                    if (resultControl == null || resultControl.IsDone)
                    {
                        Screen.sleepTimeout = SleepTimeout.SystemSetting;

                        G.taskScheduler.SendMessage(TaskType.HEADERFOOTER_TASK, StageGUIMessage.GUIRELEASE, null);

                        var transition = eSTAGE_RESULT_TRANSITION.NONE;
                        if (battleResultData != null)
                        {
                            transition = battleResultData.TransitionType;
                        }

                        // Friend codes of human players other than the user are collected in left,
                        // right, center lane order.
                        List<string> friendcodes = new List<string>();
                        LANRIVEX.Units.eLANETYPE[] checklane = new eLANETYPE[] { LANRIVEX.Units.eLANETYPE.LEFT, LANRIVEX.Units.eLANETYPE.RIGHT, LANRIVEX.Units.eLANETYPE.CENTER };
                        foreach (var lane in checklane)
                        {
                            if (m_players.ContainsKey(lane) && !m_players[lane].userinfo.isNpc
                                && m_players[lane].userinfo.friendcode != G.UserInfo.FriendCode)
                            {
                                friendcodes.Add(m_players[lane].userinfo.friendcode);
                            }
                        }

                        // アイコンゲットイベント対応
                        bool normalStage = true;
                        AreaData areaMaster = AreaData.Get(m_stage.area_id);
                        if (areaMaster != null)
                        {
                            normalStage = areaMaster.areaCategory == AreaData.eCATEGORY.NORMAL ? true : false;
                        }

                        // First play and first clear fall back to false when there is no result
                        // data, and the portal flag falls back to false without stage change
                        // arguments.
                        TaskBase questTask = G.taskScheduler.GetQuestTask(new QuestTask.EntryArgs(this.m_stageid,
                                                                                                       this.m_stageResult,
                                                                                                       (this.m_result != null) ? this.m_result.m_firstPlay : false,
                                                                                                       (this.m_result != null) ? this.m_result.m_firstClear : false,
                                                                                                       transition,
                                                                                                       friendcodes,
                                                                                                       (m_args != null) ? m_args.m_isPortalMatching : false,
                                                                                                       IsTransitionSkipBattle()));
                        LoadTaskManager.Load(new LoadTask.LoadSetting(this,
                                                                      questTask,
                                                                      this.m_stageid,
                                                                      m_stageResult.ToTipsStageState()));
                        m_stageState = eSTAGESTATE.NONE;
                    }
                    break;
            }
        }

        #region バトル結果

        /// <summary>
        /// Set when the result state builds the result screen. WAITING_FOR_RELEASE reads the
        /// transition type from it and waits on resultControl, which OnRelease cleans up.
        /// </summary>
        UIBattleResultData battleResultData = null;
        BattleResultController resultControl = null;

        /// <summary>
        /// Lists the player's own characters, leaving out any whose class code equals the user's
        /// leader job code.
        /// </summary>
        private List<PlayerModel> getNonLeaderModelList()
        {
            var modelList = new List<PlayerModel>();

            foreach (var model in m_players[m_myLane].characters)
            {
                //リーダースキル都合にてリーダー相当の人は必ず一人
                if (G.UserInfo.leaderJobCode != model.Value.Param.ClassCode)
                {
                    modelList.Add(model.Value);
                }
            }

            return modelList;
        }

        #endregion

        #region Params
        /// <summary>
        /// The battle transition is skipped for item-consuming stages, or when the player's own
        /// entry was started by roulette.
        /// </summary>
        bool IsTransitionSkipBattle()
        {
            if (BattleResultController.IsItemComsumeStage(m_stageid))
            {
                return true;
            }
            return m_players.ContainsKey(m_myLane) && m_players[m_myLane].userinfo.questStartedByType == Constants.BATTLE_IN_PROGRESS_STARTED_BY_ROULETTE;
        }

        #endregion

        /// <summary>
        /// Registers a model in both m_units and m_enemyUnits. An existing entry with the same
        /// local id is deleted and replaced in each collection, with a warning.
        /// </summary>
        public void AddEnemyList(UnitModel model)
        {
            if (!m_units.ContainsKey(model.LocalNpcID))
            {
                m_units.Add(model.LocalNpcID, model);
            }
            else
            {
                TriLogger.LogW("-----alreay exists m_units:" + model.LocalNpcID);
                m_units[model.LocalNpcID].Delete();
                m_units.Remove(model.LocalNpcID);
                m_units.Add(model.LocalNpcID, model);
            }


            if (!m_enemyUnits.Exists(monster => monster.LocalNpcID == model.LocalNpcID))
            {
                m_enemyUnits.Add(model);
            }
            else
            {
                TriLogger.LogW("-----alreay exists m_enemyUnits:" + model.LocalNpcID);
                m_enemyUnits.Find(monster => monster.LocalNpcID == model.LocalNpcID).Delete();
                m_enemyUnits.Remove(m_enemyUnits.Find(monster => monster.LocalNpcID == model.LocalNpcID));
                m_enemyUnits.Add(model);
            }
        }

        /// <summary>
        /// Builds a monster for the lane and NPC id without registering it. A missing table row
        /// logs an error, and the constructor receives the default value.
        /// </summary>
        protected UnitModel SpawnMonsterForExistSummon(eLANETYPE lane, byte npcId)
        {
            Npc dbNpc;
            if (!m_dbNpcTable.TryGetValue(npcId, out dbNpc)) { TriLogger.LogError("dbNpcTable error : npcId=" + npcId); }

            MonsterModel model = new MonsterModel(lane, npcId, dbNpc);

            return model;
        }

        /// <summary>
        /// Builds a monster and registers it through AddEnemyList.
        /// </summary>
        protected UnitModel SpawnMonster(eLANETYPE lane, byte npcId)
        {
            Npc dbNpc;
            if (!m_dbNpcTable.TryGetValue(npcId, out dbNpc)) { TriLogger.LogError("dbNpcTable error : npcId=" + npcId); }

            MonsterModel model = new MonsterModel(lane, npcId, dbNpc);
            AddEnemyList(model);
            return model;
        }

        /// <summary>
        /// Same as the overload above, but wraps an existing unit object.
        /// </summary>
        protected UnitModel SpawnMonster(eLANETYPE lane, byte npcId, GameObject unitObject)
        {
            Npc dbNpc;
            if (!m_dbNpcTable.TryGetValue(npcId, out dbNpc)) { TriLogger.LogError("dbNpcTable error : npcId=" + npcId); }

            MonsterModel model = new MonsterModel(lane, npcId, dbNpc, unitObject);
            AddEnemyList(model);
            return model;
        }

        /// <summary>
        /// Registers a region model only for BOSS, REGION and REGION_SPARE rows; other types return
        /// null. The drop count comes from the stage change arguments when the NPC id is one of the
        /// stage's two boss ids; if both match, the second check wins.
        /// </summary>
        protected UnitModel SpawnRegionMonster(eLANETYPE lane, byte npcId, UnitModel parent)
        {
            Npc dbNpc;
            if (!m_dbNpcTable.TryGetValue(npcId, out dbNpc)) { TriLogger.LogError("dbNpcTable error : npcId=" + npcId); }
            switch (dbNpc.npcType)
            {
                case eNPCTYPE.BOSS:
                case eNPCTYPE.REGION:
                case eNPCTYPE.REGION_SPARE:
                    // OK
                    break;
                case eNPCTYPE.LESSER:
                default:
                    TriLogger.Log("skip for not boss region : npcId=" + npcId);
                    return null;
            }
            RegionModel model = new RegionModel(lane, npcId, dbNpc, parent);
            TriLogger.Log("hoge:" + m_stage.drop_id1 + "," + m_stage.drop_id2 + "," + m_args.m_dropnum1 + "," + m_args.m_dropnum2);
            if (m_stage.boss_id1 == npcId)
            {
                model.Param.DropNum = m_args.m_dropnum1;
            }

            if (m_stage.boss_id2 == npcId)
            {
                model.Param.DropNum = m_args.m_dropnum2;
            }

            AddEnemyList(model);
            return model;
        }

        protected UnitModel SpawnObelisk(eLANETYPE lane, byte npcId)
        {
            Npc dbNpc;
            if (!m_dbNpcTable.TryGetValue(npcId, out dbNpc)) { TriLogger.LogError("dbNpcTable error : npcId=" + npcId); }

            ObeliskModel model = new ObeliskModel(lane, npcId, dbNpc);
            AddEnemyList(model);
            return model;
        }

        #region メソッド
        /// <summary>
        /// Idle facing per lane: -180 degrees about Y for center, -60 for left and 60 for right.
        /// Any other absolute position throws.
        /// </summary>
        public Vector3 getEnemyIdleAngles(eLANETYPE lane)
        {
            string absolutePos = lane.AbsolutePos();

            switch (absolutePos)
            {
                case "center":
                    return new Vector3(0, -180, 0);
                case "left":
                    return new Vector3(0, -60, 0);
                case "right":
                    return new Vector3(0, 60, 0);
            }
            throw new Exception("Unexpected pos:" + absolutePos);
        }

        /// <summary>
        /// Attack facing uses the same angles as idle facing.
        /// </summary>
        public Vector3 getEnemyAttackAngles(eLANETYPE lane)
        {
            string absolutePos = lane.AbsolutePos();

            switch (absolutePos)
            {
                case "center":
                    return new Vector3(0, -180, 0);
                case "left":
                    return new Vector3(0, -60, 0);
                case "right":
                    return new Vector3(0, 60, 0);
            }
            throw new Exception("Unexpected pos:" + absolutePos);
        }

        //カメラチェンジ
        float PlayCameraChange(CameraData cameraData)
        {
            // Stops any iTween on the main camera and zeroes its local position. It then applies
            // the camera data's position, target and move time, and plays the named animation if
            // that clip exists. The return value is the clip's length, or 0 when there is no clip
            // or no camera control component.
            GameObject wkobj = GameObject.Find("MainCamera");
            if (wkobj != null)
            {
                iTween.Stop(wkobj);
                wkobj.transform.localPosition = new Vector3(0, 0, 0);
            }

            TriLogger.Log("camera info:" + cameraData.animationName);

            Art_CameraControll cc = m_objs[eGOBJID.CAMERA_ANIMATION_TRANS].GetComponent<Art_CameraControll>();
            if (cc == null)
            {
                return 0.0f;
            }

            float fieldOfView = cameraData.fieldOfView;
            // A field of view outside 1 to 179 falls back to 60, so 0.5 or 180 becomes 60.
            if( fieldOfView < 1.0f || fieldOfView > 179.0f )
            {
                fieldOfView = 60.0f;
            }

            GameObject objactivecamera = GameObject.Find(C.CAMERAGROUP_MAINCAMERA_PATH);
            if(objactivecamera != null)
            {
                objactivecamera.GetComponent<Camera>().fieldOfView = fieldOfView;
            }

            TriLogger.Log("camera:" + cameraData.cameraPosition.x + "," + cameraData.cameraPosition.y + "," + cameraData.cameraPosition.z);
            TriLogger.Log("target:" + cameraData.targetPosition.x + "," + cameraData.targetPosition.y + "," + cameraData.targetPosition.z);


            cc.setTimeCamera(cameraData.cameraPosition, cameraData.targetPosition, cameraData.moveTime, cameraData.easeType);

            //ここからアニメーション再生設定
            Animation anime = m_objs[eGOBJID.CAMERA_ANIMATION_TRANS].GetComponent<Animation>();
            anime.Stop();

            float animetime = 0;
            if (cameraData.animationName != string.Empty)
            {
                Animation objanime = m_objs[eGOBJID.CAMERA_ANIMATION_TRANS].GetComponent<Animation>();
                if (objanime[cameraData.animationName] != null)
                {
                    objanime.Play(cameraData.animationName);
                    TriLogger.Log("play camera position animation: " + cameraData.animationName);
                    animetime = objanime[cameraData.animationName].length;
                }
            }

            return animetime;
        }

        /// <summary>
        /// The requested index is stored even when there is no data for it; in that case 0 is
        /// returned.
        /// </summary>
        public float ArenaCameraChange(eARENACAMERAINDEX camIndex)
        {
            currentArenaCameraIndex = camIndex;

            CameraData cameraData = m_cameraInfoStages.getArenaCameraData(camIndex);
            if (cameraData == null)
            {
                return 0.0f;
            }

            return PlayCameraChange(cameraData);
        }

        /// <summary>
        /// The requested index is stored even when there is no data for it; in that case 0 is
        /// returned.
        /// </summary>
        public float CameraChange(eCAMERAINDEX camIndex)
        {
            currentCameraIndex = camIndex;

            CameraData cameraData = m_cameraInfoStages.getCameraData(camIndex);
            if (cameraData == null)
            {
                return 0.0f;
            }

            return PlayCameraChange(cameraData);
        }

        /// <summary>
        /// Does nothing when there are no shake presets, for NONE, or when the main camera or its
        /// shaker component cannot be found.
        /// </summary>
        public void CameraShake(eCAMERASHAKE shake)
        {
            if (m_shakeData.Length <= 0)
            {
                return;
            }

            if (shake == eCAMERASHAKE.NONE)
            {
                return;
            }

            GameObject mainobj = GameObject.Find("MainCamera");
            if (mainobj == null)
            {
                return;
            }
            Art_CameraShaker camshake = mainobj.GetComponent<Art_CameraShaker>();
            if (camshake == null)
            {
                return;
            }

            camshake.CameraShake(shake);
        }

        /// <summary>
        /// Projects the object's world position to screen space with the battle camera, drops the
        /// depth, and converts the point back into the UI camera's world space, giving a spot for
        /// UI over the object. A missing camera group or battle camera gives Vector3.zero.
        /// </summary>
        public Vector3 GetGUIPos(GameObject target)
        {
            if( !m_objs.ContainsKey(eGOBJID.CAMERA_ANIMATION_TRANS) )
            {
                return Vector3.zero;
            }

            Camera battlecam = m_objs[eGOBJID.CAMERA_ANIMATION_TRANS].transform.Find(C.CAMERAGROUP_MAINCAMERA_PATH).GetComponent<Camera>();
            if (battlecam == null)
            {
                return Vector3.zero;
            }

            Camera uicam = GameObject.Find("UICamera").GetComponent<Camera>();
            if (uicam == null)
            {
                return Vector3.zero;
            }

            Vector3 t_pos = battlecam.WorldToScreenPoint(target.transform.position);
            t_pos.z = 0;

            Vector3 world_pos = (uicam.ScreenToWorldPoint(t_pos));

            return world_pos;
        }

        /// <summary>
        /// Takes the color of the lane's name entry from m_colorData. Lanes not listed use the
        /// center color.
        /// </summary>
        public Color GetUIColor(eUILANE uilane)
        {
            eCOLORLIST cl = eCOLORLIST.NAME_CENTER;
            switch (uilane)
            {
                case eUILANE.CENTER:
                    cl = eCOLORLIST.NAME_CENTER;
                    break;
                case eUILANE.LEFT:
                    cl = eCOLORLIST.NAME_LEFT;
                    break;
                case eUILANE.RIGHT:
                    cl = eCOLORLIST.NAME_RIGHT;
                    break;
                case eUILANE.BOSS:
                    cl = eCOLORLIST.NAME_BOSS;
                    break;
            }

            return m_colorData[(int)cl].color;
        }

        /// <summary>
        /// Wraps the name in bracketed hex color tags, with a white tag after it. An empty name
        /// gives an empty string.
        /// </summary>
        public string CreateNameStr(string name, eUILANE uilane)
        {
            eCOLORLIST cl = eCOLORLIST.NAME_CENTER;
            switch (uilane)
            {
                case eUILANE.CENTER:
                    cl = eCOLORLIST.NAME_CENTER;
                    break;
                case eUILANE.LEFT:
                    cl = eCOLORLIST.NAME_LEFT;
                    break;
                case eUILANE.RIGHT:
                    cl = eCOLORLIST.NAME_RIGHT;
                    break;
                case eUILANE.BOSS:
                    cl = eCOLORLIST.NAME_BOSS;
                    break;
            }

            string convstr = string.Empty;
            if (name != string.Empty)
            {
                convstr = "[" + ColorX.RGBToHex(m_colorData[(int)cl].color) + "]" + name + "[" + ColorX.RGBToHex(Color.white) + "]";
            }

            return convstr;
        }

        //ターン切れ予告演出
        public void PlayLimitTurnEffect(byte leftturn)
        {
            // The warning shows only when 3 or fewer turns are left.
            if (leftturn > 3)
            {
                return;
            }

            BattleHeader.SetLimitTurn(leftturn);
            BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.LIMITTURN_OPEN);
        }

        /// <summary>
        /// Position and angle for the center, left and right lanes, taken from the normal lane
        /// group.
        /// </summary>
        public Dictionary<eLANETYPE, LanePosInfo> getPosSetting()
        {
            eLANEINDEX index = eLANEINDEX.NORMAL;

            TriLogger.Log("mylane:" + m_myLane);

            var dict = new Dictionary<eLANETYPE, LanePosInfo>();
            LaneGroupPosInfo groupPosInfo = m_laneGroup.getLaneGroupPosInfo(index);

            foreach (eLANETYPE baseLane in eLANETYPE_Ext.CenterLeftRight())
            {
                var posSetting = groupPosInfo.getLanePosInfo(baseLane.AbsolutePos());
                dict.Add(baseLane, posSetting);
            }

            return dict;
        }

        /// <summary>
        /// Assigns the six zako slot positions to roots rotated by the player's lane. The offset is
        /// (m_myLane - 1) * 2 slots, so for a lane whose numeric value is 2, the LEFT root takes
        /// the LESSER_CENTER position, the LR root takes BETWEEN_CL, and so on, wrapping around the
        /// list. Returns an empty map when m_myLane is 0.
        /// </summary>
        public Dictionary<eGOBJID, LanePosInfo> getZakoPosSetting()
        {
            TriLogger.Log("mylane:" + m_myLane);

            if (m_myLane == 0)
            {
                return new Dictionary<eGOBJID, LanePosInfo>();
            }

            eGOBJID[] POS_LIST = new eGOBJID[]{
            eGOBJID.ENEMY_GROUP_CENTER,
            eGOBJID.ENEMY_GROUP_CL,
            eGOBJID.ENEMY_GROUP_LEFT,
            eGOBJID.ENEMY_GROUP_LR,
            eGOBJID.ENEMY_GROUP_RIGHT,
            eGOBJID.ENEMY_GROUP_CR,
        };

            eLANEINDEX[] LANE_LIST = new eLANEINDEX[] {
            eLANEINDEX.LESSER_CENTER,
            eLANEINDEX.LESSER_BETWEEN_CL,
            eLANEINDEX.LESSER_LEFT,
            eLANEINDEX.LESSER_BETWEEN_LR,
            eLANEINDEX.LESSER_RIGHT,
            eLANEINDEX.LESSER_BETWEEN_CR,
        };

            //自パーティ位置によってザコの位置を決め直す処理
            int posoffset = ((int)m_myLane - 1) * 2;

            Dictionary<eGOBJID, LanePosInfo> posSetting = new Dictionary<eGOBJID, LanePosInfo>();
            for (int i = 0; i < POS_LIST.Length; i++)
            {
                eGOBJID id = POS_LIST[(i + posoffset) % POS_LIST.Length];
                eLANEINDEX index = LANE_LIST[i];

                // Each slot uses the center entry of its lane index group.
                posSetting.Add(id, m_laneGroup.getLaneGroupPosInfo(index).getLanePosInfo("center"));
            }

            return posSetting;
        }

        /// <summary>
        /// Finds a player character by local id across all players; returns null when none matches.
        /// </summary>
        public PlayerModel GetPlayerModel(byte npcid)
        {
            foreach (var player in m_players.Values)
            {
                foreach (var model in player.characters.Values)
                {
                    if (model.LocalNpcID == npcid)
                    {
                        return model;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Maps the current tier's charge skill target type to player lanes, relative to the boss
        /// lane. With no charge skill the list is empty. ENEMY_RAID gives the BOSS lane value, and
        /// unlisted target types give the boss lane itself. For example, a boss in LEFT with
        /// ENEMY_LEFT reaches RIGHT.
        /// </summary>
        public List<eLANETYPE> GetChargeReachLane(eLANETYPE bosslane)
        {


            List<eLANETYPE> playerlanes = new List<eLANETYPE>();

            if (m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_id == 0)
            {
                return playerlanes;
            }

            Skill skill = new Skill(m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_id);

            switch (bosslane)
            {
                case eLANETYPE.CENTER:
                    switch (skill.effect_param[0].target_type)
                    {
                        case eTARGETTYPE.ENEMY_CENTER_LEFT:
                            playerlanes.Add(eLANETYPE.CENTER);
                            playerlanes.Add(eLANETYPE.LEFT);
                            break;
                        case eTARGETTYPE.ENEMY_CENTER_RIGHT:
                            playerlanes.Add(eLANETYPE.CENTER);
                            playerlanes.Add(eLANETYPE.RIGHT);
                            break;
                        case eTARGETTYPE.ENEMY_LEFT_RIGHT:
                            playerlanes.Add(eLANETYPE.LEFT);
                            playerlanes.Add(eLANETYPE.RIGHT);
                            break;
                        case eTARGETTYPE.ENEMY_LEFT:
                            playerlanes.Add(eLANETYPE.LEFT);
                            break;
                        case eTARGETTYPE.ENEMY_RIGHT:
                            playerlanes.Add(eLANETYPE.RIGHT);
                            break;
                        case eTARGETTYPE.ENEMY_RAID:
                            playerlanes.Add(eLANETYPE.BOSS);
                            break;
                        default:
                            playerlanes.Add(eLANETYPE.CENTER);
                            break;
                    }
                    break;
                case eLANETYPE.LEFT:
                    switch (skill.effect_param[0].target_type)
                    {
                        case eTARGETTYPE.ENEMY_CENTER_LEFT:
                            playerlanes.Add(eLANETYPE.LEFT);
                            playerlanes.Add(eLANETYPE.RIGHT);
                            break;
                        case eTARGETTYPE.ENEMY_CENTER_RIGHT:
                            playerlanes.Add(eLANETYPE.LEFT);
                            playerlanes.Add(eLANETYPE.CENTER);
                            break;
                        case eTARGETTYPE.ENEMY_LEFT_RIGHT:
                            playerlanes.Add(eLANETYPE.RIGHT);
                            playerlanes.Add(eLANETYPE.CENTER);
                            break;
                        case eTARGETTYPE.ENEMY_LEFT:
                            playerlanes.Add(eLANETYPE.RIGHT);
                            break;
                        case eTARGETTYPE.ENEMY_RIGHT:
                            playerlanes.Add(eLANETYPE.CENTER);
                            break;
                        case eTARGETTYPE.ENEMY_RAID:
                            playerlanes.Add(eLANETYPE.BOSS);
                            break;
                        default:
                            playerlanes.Add(eLANETYPE.LEFT);
                            break;
                    }
                    break;
                case eLANETYPE.RIGHT:
                    switch (skill.effect_param[0].target_type)
                    {
                        case eTARGETTYPE.ENEMY_CENTER_LEFT:
                            playerlanes.Add(eLANETYPE.RIGHT);
                            playerlanes.Add(eLANETYPE.CENTER);
                            break;
                        case eTARGETTYPE.ENEMY_CENTER_RIGHT:
                            playerlanes.Add(eLANETYPE.RIGHT);
                            playerlanes.Add(eLANETYPE.LEFT);
                            break;
                        case eTARGETTYPE.ENEMY_LEFT_RIGHT:
                            playerlanes.Add(eLANETYPE.CENTER);
                            playerlanes.Add(eLANETYPE.LEFT);
                            break;
                        case eTARGETTYPE.ENEMY_LEFT:
                            playerlanes.Add(eLANETYPE.CENTER);
                            break;
                        case eTARGETTYPE.ENEMY_RIGHT:
                            playerlanes.Add(eLANETYPE.LEFT);
                            break;
                        case eTARGETTYPE.ENEMY_RAID:
                            playerlanes.Add(eLANETYPE.BOSS);
                            break;
                        default:
                            playerlanes.Add(eLANETYPE.RIGHT);
                            break;
                    }
                    break;
            }

            return playerlanes;
        }

        /// <summary>
        /// Maps a lane to its UI lane through the absolute position name; other names give NONE.
        /// </summary>
        public eUILANE ConvertUILane(eLANETYPE lane)
        {
            string absolutePos = lane.AbsolutePos();
            switch (absolutePos)
            {
                case "center":
                    return eUILANE.CENTER;
                case "left":
                    return eUILANE.LEFT;
                case "right":
                    return eUILANE.RIGHT;
                default:
                    return eUILANE.NONE;
            }
        }

        /// <summary>
        /// Returns null for UI lanes other than center, left and right.
        /// </summary>
        public LanePosInfo ConvertLanePosInfo(eLANEINDEX laneindex, eUILANE uilane)
        {
            LaneGroupPosInfo groupPosInfo = m_laneGroup.getLaneGroupPosInfo(laneindex);
            switch (uilane)
            {
                case eUILANE.CENTER:
                    return groupPosInfo.getLanePosInfo("center");
                case eUILANE.LEFT:
                    return groupPosInfo.getLanePosInfo("left");
                case eUILANE.RIGHT:
                    return groupPosInfo.getLanePosInfo("right");
            }

            return null;
        }

        /// <summary>
        /// Returns the origin angles as they are.
        /// </summary>
        public Vector3 GetEulerAngles(Vector3 origin, ushort skillid)
        {
            Vector3 ret = origin;

            return ret;
        }

        /// <summary>
        /// Builds a result JSON with zero gold and exp, level 99 before and after, two level 1
        /// items from RESULT_ITEM1 and RESULT_ITEM2, and empty stacked, monolith, gem and breaking
        /// lists. The same level dictionary is used for both before and after.
        /// </summary>
        public string CreateResultDummyString()
        {
            Dictionary<string, object> stackData = new Dictionary<string, object>();
            stackData.Add("gold", 0);
            stackData.Add("first", false);
            stackData.Add("exp", 0);

            Dictionary<string, byte> levelAndExp = new Dictionary<string, byte>();
            levelAndExp.Add("level", 99);
            levelAndExp.Add("exp", 0);

            stackData.Add("before", levelAndExp);
            stackData.Add("after", levelAndExp);

            List<object> items = new List<object>();

            ItemInfo info1 = new ItemInfo();
            info1.Id = 1;
            info1.MasterItemId = RESULT_ITEM1;
            info1.Level = 1;
            info1.Skill1Lv = 1;
            info1.Skill2Lv = 1;

            ItemInfo info2 = new ItemInfo();
            info2.Id = 2;
            info2.MasterItemId = RESULT_ITEM2;
            info2.Level = 1;
            info2.Skill1Lv = 1;
            info2.Skill2Lv = 1;
            items.Add(info1.ToJsonObject());
            items.Add(info2.ToJsonObject());


            stackData.Add("items", items);
            stackData.Add("stacked_items", new List<object>());
            stackData.Add("monolith", new List<object>());
            stackData.Add("gem", new List<object>());
            stackData.Add("breaking", new Dictionary<string, object>()
            {
                    { "items", new List<object>() },
                    { "stacked_items", new List<object>() },
            });

            return MiniJSON.Json.Serialize(stackData);
        }

        /// <summary>
        /// False for tutorial and training stages, true for every other type.
        /// </summary>
        public bool IsSuggest()
        {
            if (m_stage.stage_type == eSTAGETYPE.TUTORIAL || m_stage.stage_type == eSTAGETYPE.TRAINING)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 総合力数値を開始演出中に表示し、一定時間後に破棄する
        /// </summary>
        /// <param name="userinfo">ユーザー情報</param>
        /// <param name="trans">演出表示基準オブジェクト</param>
        public void DispTotalPower(LANRIVEX.Controller.UserInfo userinfo, GameObject trans)
        {
            DispTotalPower(userinfo, trans, null);
        }

        /// <summary>
        /// 総合力数値を開始演出中に表示し、一定時間後に破棄する
        /// </summary>
        /// <param name="userinfo">ユーザー情報</param>
        /// <param name="trans">演出表示基準オブジェクト</param>
        /// <param name="onTweenEnd">表示終了後の処理</param>
        public void DispTotalPower(LANRIVEX.Controller.UserInfo userinfo, GameObject trans, System.Action<eLANETYPE> onTweenEnd)
        {
            // Total power is formatted with digit grouping, so 12345 shows as 12,345. The NPC icon
            // shows only for NPC users, and the background sprite follows the UI lane. A missing
            // panel or object list ends the method early.
            ushort id = 0;
            if (userinfo.totalPowerSync)
            {
                // 能力値が未解放でも強さを可視化する場合はこちら
                id = m_uiManager.addPanel("UI/Battle/Component/Pre_Grp_totalPowerSync");
            }
            else
            {
                // 通常時
                id = m_uiManager.addPanel("UI/Battle/Component/Pre_Grp_totalPower");
            }
            if (id == 0)
            {
                return;
            }

            Art_GameObjectList objlist = m_uiManager.getTransform(id).GetComponent<Art_GameObjectList>();
            if (objlist == null)
            {
                return;
            }

            objlist.FindByName("text0").GetComponent<UILabel>().text = userinfo.totalPower.ToString("#,0");
            objlist.FindByName("text1").GetComponent<UILabel>().text = userinfo.username;
            if (userinfo.isNpc)
            {
                objlist.FindByName("icon0").SetActive(true);
            }
            else
            {
                objlist.FindByName("icon0").SetActive(false);
            }

            switch (userinfo.uilane)
            {
                case eUILANE.CENTER:
                    objlist.FindByName("icon1").GetComponent<UISprite>().spriteName = "bg_partyNameFloating_Center";
                    break;
                case eUILANE.LEFT:
                    objlist.FindByName("icon1").GetComponent<UISprite>().spriteName = "bg_partyNameFloating_Left";
                    break;
                case eUILANE.RIGHT:
                    objlist.FindByName("icon1").GetComponent<UISprite>().spriteName = "bg_partyNameFloating_Right";
                    break;
            }

            m_uiManager.setWorldPosition(id, GetGUIPos(trans));
            UICoroutine co = m_uiManager.getTransform(id).gameObject.AddComponent<UICoroutine>();
            // After a 2 second tween the panel is removed, and onTweenEnd, if given, receives the
            // user's lane.
            co.PlayTween(objlist, "tween0", "tween1", 2.0f, delegate ()
                {
                    m_uiManager.remove(id);

                    if (onTweenEnd != null)
                    {
                        onTweenEnd(userinfo.lane);
                    }
                }, 0.0f);
        }

        /// <summary>
        /// False when any other player has the same target as the player's own lane; the own lane
        /// is not compared.
        /// </summary>
        public bool IsTargetDifferentOtherUser()
        {
            bool target = true;
            var my_target = m_players[m_myLane].m_target;
            foreach (var other_player in m_players.Values)
            {
                if (other_player.userinfo.lane == m_myLane) // 自分のレーンは判定に入れない
                {
                    continue;
                }

                if (other_player.m_target == my_target)
                {
                    target = false;

                    break;
                }


            }

            return target;
        }

        /// <summary>
        /// Remaining HP ratio of each character belonging to human players. Add throws if two
        /// characters share a local id.
        /// </summary>
        public System.Collections.Generic.Dictionary<byte, double> GetPlayerHpRatioWithoutNpc()
        {
            var statusList = new Dictionary<byte, double>();

            foreach (var player in m_players.Values)
            {
                if (player.userinfo.isNpc)
                {
                    continue;
                }

                foreach (var model in player.characters.Values)
                {
                    statusList.Add(model.LocalNpcID, model.Param.LeftHpRatio());
                }
            }

            return statusList;
        }

        /// <summary>
        /// Scene group for each effect type, read through GetSkillEffectTypeToSceneGroup.
        /// </summary>
        Dictionary<eEFFECTTYPE, byte> SkillEffectTypeGroup = new Dictionary<eEFFECTTYPE, byte>()
        {
            {eEFFECTTYPE.DIRECT_DAMAGE,										8},
            {eEFFECTTYPE.DIRECT_HEAL,											6},	

            {eEFFECTTYPE.HEAL_OVER_TIME,										6},	
            {eEFFECTTYPE.BLEED,												2},	
            {eEFFECTTYPE.POISON,												2},	

            {eEFFECTTYPE.STUN_OR_SLEEP,										1},	
            {eEFFECTTYPE.STUN_ON,												2},	
            {eEFFECTTYPE.SLEEP_ON,											2},	
            {eEFFECTTYPE.VAPORIZE,											2},	
            {eEFFECTTYPE.INVALID,												2},
            {eEFFECTTYPE.RESISTANCE,											2},

            {eEFFECTTYPE.TIREDNESS,											3},	
            {eEFFECTTYPE.TIREDNESS_DEBUFF,									3},
            {eEFFECTTYPE.MAX_HP_UP,											7},
            {eEFFECTTYPE.ATK_UP,												7},	
            {eEFFECTTYPE.DEF_UP,												8},	
            {eEFFECTTYPE.ACCURACY_UP,											6},	
            {eEFFECTTYPE.EVASION_UP,											6},		
            {eEFFECTTYPE.CRITICAL_UP,											6},			
            {eEFFECTTYPE.CRITICAL_DAMAGE_PROBABILITY_UP,						6},				
            {eEFFECTTYPE.TECHNIQUE_UP,										6},			
            {eEFFECTTYPE.TECHNIQUE_ACCURACY_UP,								5},			
            {eEFFECTTYPE.FIRE_UP,												5},		
            {eEFFECTTYPE.WATER_UP,											5},		
            {eEFFECTTYPE.TREE_UP,												5},		
            {eEFFECTTYPE.LIGHT_UP,											5},		
            {eEFFECTTYPE.DARK_UP,												5},		
            {eEFFECTTYPE.RUSHBOAR_ANGER,										5},
            {eEFFECTTYPE.WEAKNESS_UP,											5},

            {eEFFECTTYPE.TAUNT_ON,											4},
            {eEFFECTTYPE.DOT_OFF,												4},	
            {eEFFECTTYPE.ABNORMAL_OFF,										2},
            {eEFFECTTYPE.STATUS_DEBUFF_OFF,									2},
            {eEFFECTTYPE.ELEMENT_DEBUFF_OFF,									2},
            {eEFFECTTYPE.ALL_DEBUFF_OFF,										2},
            {eEFFECTTYPE.ERASURE,												2},
            {eEFFECTTYPE.STATUS_BUFF_OFF,										2},
            {eEFFECTTYPE.ELEMENT_BUFF_OFF,									2},
            {eEFFECTTYPE.HOT_OFF,												2},

            {eEFFECTTYPE.SHIELD_PERFECT,										2},
            {eEFFECTTYPE.SHIELD_REBIRTH,										2},
            {eEFFECTTYPE.SHIELD_COUNTER,										2},
            {eEFFECTTYPE.SHIELD_HEAL,											2},
            {eEFFECTTYPE.SHIELD_DOT,											2},
            {eEFFECTTYPE.SHIELD_ABNORMAL,										2},
            {eEFFECTTYPE.SHIELD_STUN,											2},
            {eEFFECTTYPE.MISS,													2},

            {eEFFECTTYPE.MAX_HP_DOWN,											6},	
            {eEFFECTTYPE.ATK_DOWN,											6},	
            {eEFFECTTYPE.DEF_DOWN,											6},	
            {eEFFECTTYPE.ACCURACY_DOWN,										6},	
            {eEFFECTTYPE.EVASION_DOWN,										6},	
            {eEFFECTTYPE.CRITICAL_DOWN,										6},	
            {eEFFECTTYPE.CRITICAL_DAMAGE_PROBABILITY_DOWN,					6},	
            {eEFFECTTYPE.TECHNIQUE_DOWN,										6},	
            {eEFFECTTYPE.TECHNIQUE_ACCURACY_DOWN,								6},	
            {eEFFECTTYPE.FIRE_DOWN,											6},	
            {eEFFECTTYPE.WATER_DOWN,											6},	
            {eEFFECTTYPE.TREE_DOWN,											6},	
            {eEFFECTTYPE.LIGHT_DOWN,											6},	
            {eEFFECTTYPE.DARK_DOWN,											6},	
            {eEFFECTTYPE.BLOCK_HEAL,											6},	
            {eEFFECTTYPE.WEAKNESS_DOWN,										6},	
            {eEFFECTTYPE.ALL_BUFF_OFF,										6},

        };

        /// <summary>
        /// Types not listed in the table return 8, the same value as DIRECT_DAMAGE.
        /// </summary>
        public byte GetSkillEffectTypeToSceneGroup(eEFFECTTYPE effecttype)
        {
            if (!SkillEffectTypeGroup.ContainsKey(effecttype))
            {
                return 8;
            }

            return SkillEffectTypeGroup[effecttype];
        }

        /// <summary>
        /// Replaces any existing marker for the lane. BOSS uses the all-party prefab under the
        /// enemy region root, other lanes use the party prefab under their lane root, and the
        /// marker's local transform is reset. OnRelease destroys the markers.
        /// </summary>
        public void ShowGazeLane(eLANETYPE lane)
        {
            if (gazeLanes.ContainsKey(lane))
            {
                GameObject.Destroy(gazeLanes[lane]);
                gazeLanes.Remove(lane);
            }

            GameObject prefab = null;
            if (lane == eLANETYPE.BOSS)
            {
                prefab = (GameObject)UnityEngine.Resources.Load("System/ui_gazeSignAll");
            }
            else
            {
                prefab = (GameObject)UnityEngine.Resources.Load("System/ui_gazeSignParty");
            }

            gazeLanes.Add(lane, GameObject.Instantiate(prefab));

            if (lane == eLANETYPE.BOSS)
            {
                gazeLanes[lane].transform.parent = m_objs[eGOBJID.ENEMY_GROUP_ROOT].transform;
            }
            else
            {
                gazeLanes[lane].transform.parent = m_playerLaneRoot[lane].transform;
            }

            gazeLanes[lane].transform.localPosition = new Vector3(0, 0, 0);
            gazeLanes[lane].transform.localRotation = Quaternion.Euler(0, 0, 0);
            gazeLanes[lane].transform.localScale = new Vector3(1, 1, 1);
        }

        /// <summary>
        /// Holds the last value passed to ActiveBossWaitUI.
        /// </summary>
        public bool IsBossWaitUIActive { get; private set; }

        /// <summary>
        /// BOSS待機UIの表示・非表示を切り替える
        /// </summary>
        /// <param name="isActive"></param>
        public void ActiveBossWaitUI(bool isActive)
        {
            // m_uiids must contain BOSS_WAIT_WINDOW; the dictionary indexer throws otherwise.
            IsBossWaitUIActive = isActive;
            m_uiManager.setActive(G.g_stageTask.m_uiids[eUIID.BOSS_WAIT_WINDOW], IsBossWaitUIActive);
        }
        #endregion

    }
}
