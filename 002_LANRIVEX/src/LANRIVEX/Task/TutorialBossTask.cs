/*
 * Runs the tutorial boss battle as a stage task. LoadStageData handles the current m_loadState on
 * each call, stepping through data files, scene hierarchy, field, boss spawn, enemy group, UI,
 * battle scenarios and a final tier and weakness setup before LOAD_COMPLETE. Combat is resolved
 * offline: target and skill presses are reserved, then decided, and fed into an
 * OfflineBattleController, which UpdateNextTurnInfo rebuilds every turn. A header skip button
 * opens a confirmation modal whose OK posts a fixed winning result and then moves to character
 * creation. Scenario bundles, loading and playback go through one ScenarioController in tutorial
 * battle mode.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Controller;
using LANRIVEX.Units;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Api;

namespace LANRIVEX.Task
{
	public class TutorialBossTask : BossTask
	{
		public TutorialBossTask(ushort gotoStage, bool isCraeteSubTask, StageChangeArgs args) : base(gotoStage, isCraeteSubTask, args)
		{
			IsBoss = true;
		}

	    /// <summary>
	    /// Keyed by lane type; filled from the stage's "tp" CSV in LoadFiles and handed straight to
	    /// m_CurrentTurnInfo.Initialize.
	    /// </summary>
	    private Dictionary<eLANETYPE, List<TutorialPreset>> m_TutorialPresetTable;
        /// <summary>
        /// Panel handle of the skip confirmation window; created hidden in CheckUIReady and toggled
        /// with setActive by the skip handlers.
        /// </summary>
        private ushort modal;
	    private CommonModalWindowComponent modalComponent;
	    /// <summary>
	    /// Built together with the task, so GetRequiredBundles can ask it for scenario bundles
	    /// before any load state has run.
	    /// </summary>
	    private ScenarioController scenarioController = new ScenarioController(ScenarioController.eMODE.TUTORIAL_BATTLE);
        /// <summary>
        /// The scenario ids preloaded by LoadBattleScenario; PlayBattleScenario can only play ids
        /// loaded here.
        /// </summary>
        public static readonly List<ushort> BattleScenarioIds = new List<ushort>(){1,5,6,7,8,9};



        #region virtual implementation
        protected override void LoadStageData()
		{
			switch (m_loadState) {
			case eSTAGELOADSTATE.WAITING_LOAD_DATA:
				CheckDataReady ();
				break;
			      
			case eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE:
				CreateHierarchie ();
                LoadCameraAnimations(m_stage.boss_camera);
                CameraChange(eCAMERAINDEX.DEFAULT);
                break;
			      
			case eSTAGELOADSTATE.WAITING_LOAD_FIELD:
           		CheckFieldReady (m_stage.boss_model_id);
				break;
			      
			case eSTAGELOADSTATE.WAITING_LOAD_ENEMY:
				// The boss always takes local id 100 and becomes m_mainTarget. The ContainsKey
				// guard keeps this state from spawning it twice when it is handled again because
				// CreateEnemyGroup returned false.
				if (m_units.ContainsKey (100) == false) {
					SpawnMonster(eLANETYPE.BOSS,100);
					m_mainTarget = 100;
				}
			    CheckEnemyReady ();
				break;
			case eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL:
                CheckEnemyModelReady();
                break;
			case eSTAGELOADSTATE.WAITING_LOAD_PLAYER:
				CheckMyPlayerReady ();
				break;
			case eSTAGELOADSTATE.WAITING_LOAD_UI:
				CheckUIReady ();
				break;
            case eSTAGELOADSTATE.WAITING_LOAD_BATTLE_SCENARIO:
                CheckBattleScenario();
                break;
			case eSTAGELOADSTATE.WAITING_UPDATE_ENEMYDATA:
                    // Tier 0 is set before the weakness lookup below, which reads its
                    // weakness_stat table.
                    G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID = 0;
                    G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable = new Tier(m_tierTableParamHolder, 0);

                    foreach (var unit in m_enemyUnits){
                        unit.Lane = eLANETYPE.CENTER;
                        // The index is LocalNpcID - 100, so the boss (100) reads entry 0 and a
                        // unit with id 101 reads entry 1. Every enemy id must be at least 100 and
                        // inside the table.
                        unit.Param.NowWeakStat = (eWEAKNESSSTAT)G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.weakness_stat[unit.LocalNpcID - 100];
                        TriLogger.Log("stat:" + unit.LocalNpcID + "," + unit.Param.NowWeakStat);
                    }
                    // All enemies were moved to the CENTER lane above, so the boss region is
                    // turned to the center idle angles to match.
                    m_objs[eGOBJID.REGION_BOSS].transform.eulerAngles = getEnemyIdleAngles(eLANETYPE.CENTER);
                    m_units[m_mainTarget].TierChange();

                    foreach (var player in m_players.Values)
                    {
                        // Every player starts aimed at the boss (id 100).
                        player.m_target = 100;
                    }

                    // Each character of every player is registered; left and right lane roots are
                    // put on the OBJECTHIDE layer, so only the other lanes stay visible.
                    m_offlineBattleController = new OfflineBattleController();
					foreach (var player in m_players.Values) {
						foreach (var player2 in player.characters.Values) {
							m_offlineBattleController.AddPlayer (player2);
						}

                        if(player.userinfo.lane == eLANETYPE.LEFT || player.userinfo.lane == eLANETYPE.RIGHT)
                        {
                            ChangeLayer.Change(m_playerLaneRoot[player.userinfo.lane], ChangeLayer.eLAYER.OBJECTHIDE, true);
                        }
                    }

					foreach (var enemy in m_enemyGroupList) {
						m_offlineBattleController.AddEnemy (enemy);
					}
				    m_loadState =eSTAGELOADSTATE.LOAD_COMPLETE;
				    break;
			      
			case eSTAGELOADSTATE.LOAD_ERROR:
				TriLogger.LogError ("loadState:" + m_loadState + " Error");
				break;
			      
			case eSTAGELOADSTATE.LOAD_COMPLETE:
                break;
            }
		}

        /// <summary>
        /// If LoadFiles returns false the state becomes LOAD_ERROR, which LoadStageData only logs
        /// on later calls, so loading stops there.
        /// </summary>
        void CheckDataReady(){
			if (m_loadState != eSTAGELOADSTATE.WAITING_LOAD_DATA)
				return;

			if (LoadFiles () == false) {
				m_loadState =eSTAGELOADSTATE.LOAD_ERROR;
				return;
			}
			m_loadState = eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE;
		}

		private bool LoadFiles(){
	
			// Every table of this stage comes from one folder: for a stage string S the paths are
			// Stages/S/ntS, ttS, uiS and tpS.
			m_dbNpcTable = LANRIVEX.Tables.Npc.LoadFromCsv ("Stages/" + NyIDParser.StageStringFromID (m_stage.boss_stage_id) + "/nt" + NyIDParser.StageStringFromID (m_stage.boss_stage_id));

			m_tierTableParamHolder = new ParamHolder<byte> ();
			m_tierTableParamHolder.LoadFromCSV ("Data/", "Stages/" + NyIDParser.StageStringFromID (m_stage.boss_stage_id) + "/tt" + NyIDParser.StageStringFromID (m_stage.boss_stage_id), (byte)0);

            m_uiTargetPatternParamHolder = new ParamHolder<byte>();
            m_uiTargetPatternParamHolder.LoadFromCSV("Data/", "Stages/" + NyIDParser.StageStringFromID(m_stage.boss_stage_id) + "/ui" + NyIDParser.StageStringFromID(m_stage.boss_stage_id), (byte)0);

            LoadCameraGroup(m_stage.boss_camera);

            // GameObject.Find returns null when no object named ArtParams exists, so that object
            // must be in the scene or GetComponent throws here.
            Art_GParams artparams = GameObject.Find("ArtParams").GetComponent<Art_GParams>();
	        m_colorData = artparams.OtherColor;
            m_chatColorData = artparams.ChatColor;
            m_charnameColorData = artparams.CharacterNameColor;
            m_backGroundColorData = artparams.BackGroundColor;
            m_shakeData = artparams.ShakeInfo;
            m_maskData = artparams.CharacterMask;
            m_enemyMaskData = artparams.EnemyMask;

            m_TutorialPresetTable = LANRIVEX.Tables.TutorialPreset.LoadFromCsv("Stages/" + NyIDParser.StageStringFromID(m_stage.boss_stage_id) + "/tp" + NyIDParser.StageStringFromID(m_stage.boss_stage_id));

            // Must follow the preset load above, because turn info is initialized from that table.
            G.g_stageTask.m_CurrentTurnInfo.Initialize(m_TutorialPresetTable);

            return true;
		}

	    void CheckEnemyReady(){
			if (m_loadState != eSTAGELOADSTATE.WAITING_LOAD_ENEMY)
				return;
			
			if (CreateEnemyGroup() == false)
				return;
					
			m_loadState = eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL;
		}

		/// <summary>
		/// Returns false as soon as a non-null unit is not yet WAITING, so CheckEnemyReady keeps
		/// the WAITING_LOAD_ENEMY state and tries again on a later call. Null entries are skipped.
		/// </summary>
		public override bool CreateEnemyGroup () {
			foreach (var unit in m_enemyUnits) {
				if (unit == null) {
					continue;
				}

			    if (unit.State == eUNITSTATE.WAITING) {

			        // Boss and lesser models are reset to the local origin with zero rotation
			        // inside their parent.
			        if (unit.Param.NpcType == eNPCTYPE.BOSS || unit.Param.NpcType == eNPCTYPE.LESSER)
			        {
			            unit.UnitObject.transform.localPosition = new Vector3(0f, 0f, 0f);
			            unit.UnitObject.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
			        }

                    m_enemyGroupList.Add (unit);
			    }
				else {
					return false;
				}
			}

			// Every npc table key other than 100 (the boss, already spawned) spawns a region
			// monster, with the boss unit passed in, and joins the enemy group.
			foreach (var lanetype in m_dbNpcTable.Keys) {
			    if (lanetype == 100)
			        continue;

                UnitModel enemy = SpawnRegionMonster(eLANETYPE.BOSS, lanetype, m_units[100]);
			    m_enemyGroupList.Add(enemy);
			}

			return true;
		}

	    /// <summary>
	    /// Needs m_mainTarget and m_players[m_myLane] from the earlier states, because the boss
	    /// gauge and command input are bound to them here.
	    /// </summary>
	    void CheckUIReady(){
			if (m_loadState != eSTAGELOADSTATE.WAITING_LOAD_UI)
				return;

            m_uiids.Add(eUIID.BATTLEWAIT, m_uiManager.addPanel(UI.BATTLE.PNL_STARTBOSSWAIT.PANEL));
            ActiveBossWaitUI (false);

	        PnlCutin = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_comboCharacter");
            Transform cutinTransform = m_uiManager.getTransform(PnlCutin);
	        component = cutinTransform.gameObject.AddComponent<BattleCutinComponent>();

			LoadCommonUI ();

			m_enemies.AddBossGauge (m_units[m_mainTarget]);

			CreateUserNamePlate ();

			CommandInput = new CommandInputController();
			CommandInput.Initialize (m_players [m_myLane], OnPushCommand, OnPushCommandDecided);

            // The skip button opens the tutorial skip modal and the header close action closes it;
            // shuffle is turned off because OnPushShuffle does nothing.
            BattleHeader.SetActiveSkipButton(true);
			BattleHeader.SetSkipAction (OnPushTutorialSkip);
		    BattleHeader.skipCloseAction = SkipModalClose;
            BattleFooter.ShuffleOff();

            // The modal panel is added now but kept inactive until OnPushTutorialSkip shows it.
            modal = m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_TutorialSkipWindow");
            modalComponent = m_uiManager.getGameObject(modal).AddComponent<CommonModalWindowComponent>();

            m_uiManager.setActive(modal, false);
		    m_loadState = eSTAGELOADSTATE.WAITING_LOAD_BATTLE_SCENARIO;
        }

	    /// <summary>
	    /// Keeps the scenario coroutine from starting again while CheckBattleScenario is still
	    /// called in this state. The callback alone moves the state on, and the flag is never
	    /// cleared.
	    /// </summary>
	    private bool isBattleScenarioLoading = false;
        void CheckBattleScenario()
        {
            if (m_loadState != eSTAGELOADSTATE.WAITING_LOAD_BATTLE_SCENARIO)
                return;

            if (isBattleScenarioLoading == false)
            {
                isBattleScenarioLoading = true;
                G.dataloadManager.StartCoroutine(LoadBattleScenario(() =>
                {
                    m_loadState = eSTAGELOADSTATE.WAITING_UPDATE_ENEMYDATA;
                }));
            }
        }
        #endregion

        /// <summary>
        /// Scenario bundles are added to the base list so they are fetched along with the battle
        /// assets.
        /// </summary>
        public override List<string> GetRequiredBundles()
        {
            List<string> requiredBundles = base.GetRequiredBundles();
            requiredBundles.AddRange(GetRequiredBundlesForScenario());
            return requiredBundles;
        }

        public override IEnumerator LoadTaskData()
        {
            // 新規プレイヤーはタイトルから直接来るので、チュートリアルで使う共通データを先に読む
            yield return G.dataloadManager.StartCoroutine(GameMainObject.GetInstance().LoadTutoralCommon());
            yield return G.dataloadManager.StartCoroutine(base.LoadTaskData());
        }

        /// <summary>
        /// Scenario data is released first, then the base task data.
        /// </summary>
        public override void UnloadTaskData()
        {
            UnloadTaskDataForScenario();
            base.UnloadTaskData();
        }

	    /// <summary>
	    /// Set once the modal opens and cleared only by the close button or SkipModalClose. The OK
	    /// path leaves it true, so further skip presses are ignored while the result request runs.
	    /// </summary>
	    private bool IsSkipOpen = false;

        private void OnPushTutorialSkip()
        { 
            if (IsSkipOpen)
            {
                return;
            }

            m_uiManager.setActive(modal, true);

            var data = new CommonModalWindowData();
            // OK closes the window and sends the result at once, without waiting for the close
            // callback.
            var ok = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () =>
            {
                modalComponent.Close(() =>
                {
                    m_uiManager.setActive(modal, false);
                });

                RequestBattleResult();
            });

            var close = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.close, () =>
            {
                modalComponent.Close(() =>
                {
                    m_uiManager.setActive(modal, false);
                });

                IsSkipOpen = false;
            });

            // Close is passed first and OK second.
            data.SetButton(close,ok);
            data.text = LANRIVEX.Tables.String.ConvertString(458884);

            modalComponent.Open(data);

            IsSkipOpen = true;
        }

        /// <summary>
        /// Sends a fixed result: a win in 4 turns with no lesser kills and nothing knocked out.
        /// Both success and error go to character creation, so a failed request does not hold the
        /// player in the battle.
        /// </summary>
        public void RequestBattleResult()
        {
            var req = new ApiBattleResult(new BattleResultRequest()
            {
                Win = true,
                LesserCount = 0,
                TurnCount = 4,
                KnockedOutCount = 0
            });
            req.Initialize(ApiErrorConfig.eSCREENID.TUTORIAL_ZAKOBATTLE, (data) => //success
            {
                GotoCharacterCreate();
            },
            (data, reaction) => //error
            {
                GotoCharacterCreate();
            });
            WebRequestManager.WebRequest(req);
        }

        /// <summary>
        /// UI is cleaned up and the battle tutorial flag is marked visited before
        /// CharacterCreateTask is loaded on the tutorial master stage in BOSS state.
        /// </summary>
        void GotoCharacterCreate()
        {
            m_uiManager.cleanUp();

            AppsFlyerSendTrackEvent.SendTutorialEvent();
            G.TutorialFlagControl.SetVisited(G.eTUTORIALFLAG.BATTLE);

            LoadTaskManager.Load(new LoadTask.LoadSetting
            (
                G.g_stageTask, //current
                new CharacterCreateTask(), //next
                Constants.TUTORIAL_MASTER_STAGE_ID,
                Tips.eSTAGESTATE.BOSS
            ));
        }

        private void SkipModalClose()
        {
            // The header's close action does nothing unless the skip window is open; IsSkipOpen is
            // reset here.
            if (!IsSkipOpen)
            {
                return;
            }
           
            modalComponent.Close(() =>
            {
                m_uiManager.setActive(modal, false);
            });

            IsSkipOpen = false;
        }


        // シナリオ画面・データ制御
        public List<string> GetRequiredBundlesForScenario(){
            return scenarioController.GetRequiredBundles();
        }
        
        /// <summary>
        /// Waits until every id in BattleScenarioIds is loaded, hides the scenario window and only
        /// then calls onLoadEnd.
        /// </summary>
        public IEnumerator LoadBattleScenario(Action onLoadEnd){
            yield return G.dataloadManager.StartCoroutine(scenarioController.LoadData(BattleScenarioIds));
            scenarioController.ShowWindow(false);
            onLoadEnd();
        }
        
        public void UnloadTaskDataForScenario(){
            scenarioController.UnloadTaskData();
        }
        
        // シナリオ再生
        public override IEnumerator PlayBattleScenario(ushort scenarioId, Action onScenarioEnd){
            scenarioController.ShowWindow(true);
            scenarioController.Play(scenarioId);
            while(!scenarioController.IsDone){
                yield return null;
            }
            scenarioController.CleanupScenarioForBattle();
            scenarioController.ShowWindow(false);
            onScenarioEnd();
        }
        
        #region implementation

        /// <summary>
        /// Sends BATTLE_CHARACTER_LAYER_CALL with false; OnReleaseEvent sends it with true when the
        /// task ends.
        /// </summary>
        protected override void OnAddEvent(){
            G.taskScheduler.SendMessage(TaskType.COMMON, (ushort)MessageCommonAlive.KEY.BATTLE_CHARACTER_LAYER_CALL, false); 
	        G.audioManager.PlayBGM(m_stage.boss_bgm, 1.0f);
		}
		
        /// <summary>
        /// Puts the load state machine at its first step, WAITING_LOAD_DATA.
        /// </summary>
        protected override void OnInitializeEvent(){
			m_stageState = eSTAGESTATE.WAITING_FOR_LOAD;
			m_loadState = eSTAGELOADSTATE.WAITING_LOAD_DATA;
		}

		protected override void OnReleaseEvent(){
            G.taskScheduler.SendMessage(TaskType.COMMON, (ushort)MessageCommonAlive.KEY.BATTLE_CHARACTER_LAYER_CALL, true);
		}
		
		protected override void OnLateUpdateEvent(){
		}
		
        protected override void OnLateDirection(){
		}
		
        /// <summary>
        /// Handles no messages and always returns null.
        /// </summary>
        protected override object HandleMessageEvent(Message message){
			ushort id = message.ID;

			return null;
		}

		/// <summary>
		/// Always false: this task never ends the battle by itself.
		/// </summary>
		protected override bool JudgeGameEnd(){
			return false;
		}

		#endregion
		/// <summary>
		/// The PhaseController runs the tutorial boss phases; the stage counts as PLAYING only
		/// after it has started.
		/// </summary>
		protected override void StartPlaying(){
			m_battle = new PhaseController(ePHASETYPE.TUTORIAL_BOSS);
		    m_battle.Start ();
			m_stageState = eSTAGESTATE.PLAYING;
		}

		#region battle
		/// <summary>
		/// Target changes are allowed while the state is NONE or RESERVED and ignored once DECIDED.
		/// The UI marker moves from the old target to the new one before the player's target
		/// changes.
		/// </summary>
		public override void OnChangeTarget(byte LocalNpcID){
			switch (m_CurrentTurnInfo.m_TargetButtonState){
			    case eTARGETBUTTONSTATE.NONE:
			    case eTARGETBUTTONSTATE.RESERVED:
			        G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);
					m_enemies.ChangeTarget(m_players[m_myLane].userinfo.uilane, m_players[m_myLane].m_target, LocalNpcID);
					m_players[m_myLane].setTarget(LocalNpcID);
					m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.RESERVED;
			        break;
            }
		}

		/// <summary>
		/// Only a reserved target can be decided; pressing in NONE or DECIDED does nothing.
		/// </summary>
		public override void OnDecidedTarget(){
			switch (m_CurrentTurnInfo.m_TargetButtonState){
                case eTARGETBUTTONSTATE.RESERVED:
			        m_enemies.TargetDecided(m_players[m_myLane].m_target);
					m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.DECIDED;
			        break;
            }
		}

		/// <summary>
		/// Each press reserves one more skill and shows its cost against NowCost in the footer.
		/// After the commands are decided, presses are ignored until the next turn.
		/// </summary>
		public override void OnPushCommand(byte LocalNpcID, Damage.eSKILL_POSITION Position){
			switch (G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState){
			    case eSKILLBUTTONSTATE.NONE:
			    case eSKILLBUTTONSTATE.RESERVED:
			        m_players[m_myLane].ReservedCommand(LocalNpcID,Position);
			        var cost = CommandInput.ReserveButton(LocalNpcID,Position);
                    BattleFooter.SelectCost(m_players[m_myLane].NowCost,cost);
			        G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.RESERVED;
			        break;

			    case eSKILLBUTTONSTATE.DECIDED:
			        break;
            }
		}

		/// <summary>
		/// With no decided skills it logs and returns, leaving the state RESERVED for another try.
		/// Otherwise the summed cost is spent and each skill goes to the offline controller against
		/// the current target on the CENTER lane.
		/// </summary>
		public override void OnPushCommandDecided(){
			switch (G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState){
			    case eSKILLBUTTONSTATE.RESERVED:
			        Dictionary<byte, Damage.eSKILL_POSITION> useSkills = m_players[m_myLane].GetDeciedSkill ();
			        if (useSkills == null) {
			            TriLogger.Log("no decied");
			            return;
			        }

			        var sumCost = CommandInput.DecidedButton();
                    BattleFooter.UseCost(m_players[m_myLane].NowCost,sumCost);
                    m_players[m_myLane].UseCost(sumCost);

					foreach (var it in useSkills) {
						m_offlineBattleController.InputPlayerSkill (it.Key, m_players [m_myLane].m_target, m_players[m_myLane].getSkill (it.Key, it.Value), eLANETYPE.CENTER);
					}
					G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.DECIDED;
			        break;
            }
	    }

	    /// <summary>
	    /// Runs between turns to reset input states, refill cost, rebuild the tier table and
	    /// register all units again with the offline controller.
	    /// </summary>
	    public override void UpdateNextTurnInfo(){
            // The seed is only the current millisecond, a value from 0 to 999.
            G.g_stageTask.m_CurrentTurnInfo.m_Random = new MersenneTwister(DateTime.Now.Millisecond);
			G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn++;
			G.g_stageTask.m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.NONE;
			G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.NONE;
			G.g_stageTask.m_CurrentTurnInfo.CurrentPlayerDamageNums = new Dictionary<byte, int>();
			G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn = false;
			// Cost is NowCost + 3, capped at 10. A fainted boss adds 3 more, also capped: NowCost
			// 2 gives 5, then 8; NowCost 6 gives 9, then 10.
			G.g_stageTask.m_CurrentTurnInfo.m_CurrentSkillCost = (byte)Mathf.Min((m_players[m_myLane].NowCost + (byte)3), 10);
			if (m_units[m_mainTarget].IsFaint()){
				G.g_stageTask.m_CurrentTurnInfo.m_CurrentSkillCost = (byte)Mathf.Min(G.g_stageTask.m_CurrentTurnInfo.m_CurrentSkillCost + (byte)3, 10);
			}

			G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable = new Tier (G.g_stageTask.m_tierTableParamHolder, G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID);
			// Any tier id other than 0 counts as a tier change.
			G.g_stageTask.m_CurrentTurnInfo.m_IsTierChange = G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID == 0 ? false:true;

			// Buffs and debuffs are read from the controller before it is cleared below, so they
			// carry the last turn's results.
			foreach (var player in m_players[m_myLane].characters.Values) {
				player.SetBuffs (m_offlineBattleController.GetBuffs (player.LocalNpcID));
				player.SetDebuffs (m_offlineBattleController.GetDebuffs (player.LocalNpcID));
			}
			foreach (var enemy in m_enemyUnits) {
				enemy.SetBuffs (m_offlineBattleController.GetBuffs (enemy.LocalNpcID));
				enemy.SetDebuffs (m_offlineBattleController.GetDebuffs (enemy.LocalNpcID));
			}

			G.g_stageTask.m_offlineBattleController.ClearPlayer();
			foreach (var player in G.g_stageTask.m_players.Values){
				foreach (var player2 in player.characters.Values){
					G.g_stageTask.m_offlineBattleController.AddPlayer(player2);
				}
			}
			G.g_stageTask.m_offlineBattleController.ClearEnemy ();
            foreach (var enemy in G.g_stageTask.m_enemyUnits)
            {
                // Weakness is refreshed from the current tier with the same LocalNpcID - 100 index
                // used at load.
                enemy.Param.NowWeakStat = (eWEAKNESSSTAT) G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.weakness_stat[enemy.LocalNpcID-100];
                G.g_stageTask.m_offlineBattleController.AddEnemy(enemy);
            }

	        G.g_stageTask.PlayerHpBuffGauge.UpdatePlayerStatus(G.g_stageTask.m_players);
		}

		/// <summary>
		/// Masks are updated for every unit, including dead ones, before dead units are skipped;
		/// living units leave guard pose or return to fighting.
		/// </summary>
		public override void UpdateNextTurnReady(){
		    foreach (var npc in m_units.Values) {
		        ViewLoadUtils.ChangeMask(npc.UnitObject,npc.CheckMask(true));
				if (npc.IsDead()) {
					continue;
				}
			
				if (npc.IsGuardPose()) {
					npc.GuardOut ();
				}else{
					npc.Fighting ();
				}
			}
		}

		/// <summary>
		/// Give-up and shuffle do nothing in this tutorial.
		/// </summary>
		public override void OnPushGiveup(){}
		public override void OnPushShuffle(){}
		#endregion

		/// <summary>
		/// Caster ids are gathered from every command list in dictionary order; a caster with
		/// several commands appears more than once.
		/// </summary>
		protected override List<byte> GetCommandLocalNpcIDList() {
			var CommandLocalNpcIDList = new List<byte> ();

			foreach (var list in m_DamageInfo.m_commands.Values) {
				foreach (var command in list) {
					CommandLocalNpcIDList.Add (command.m_casterid);
				}
			}
			return CommandLocalNpcIDList;
		}
	}
}
