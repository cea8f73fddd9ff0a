/*
 * Runs a networked boss (raid) stage. A load state machine in LoadStageData walks from CSV and
 * server-info loading through socket connect, room join, scene, enemy and UI creation.
 * DelivaryProtocol turns each incoming protocol message into flags and data on the shared
 * m_CurrentTurnInfo and m_stageState. OnLateUpdateEvent ticks the connection each frame and polls
 * those flags to start PhaseController runs, revival prompts and rejoin reloads. Scripted scenes
 * (spawn, wipe, skill deal, boss death, win, group photo) are coroutines chained through
 * OnEndDirection, each setting m_directionState first so the callback knows which step follows;
 * player input handlers send reserve, decide, target, bet and shuffle requests through m_pear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Units;
using LANRIVEX.Tables;
using LANRIVEX.Managers;
using LANRIVEX.Fields;
using LANRIVEX.Phase;
using LANRIVEX.Protocol;
using LANRIVEX.Controller;
using LANRIVEX.Api;
using String = LANRIVEX.Tables.String;

namespace LANRIVEX.Task
{
	/// <summary>
	/// Boss-stage variant of StageTaskBase: overrides loading, protocol handling, per-frame state
	/// polling and the boss spawn and victory scenes on top of the base task's shared fields
	/// (m_units, m_players, m_CurrentTurnInfo and the state enums).
	/// </summary>
	public class BossTask :
		StageTaskBase
	{
		/// <summary>
		/// Base seconds each character runs during a spawn. SetPlayerIntervalPosLane adds the
		/// lane's delay, so a right-lane character runs 2.0 + 0.5 = 2.5 seconds.
		/// </summary>
		readonly float BOSS_SPAWN_RUN_TIME             = 2.0f;
		/// <summary>
		/// Seconds for a lane root to tween from SPAWN_START to SPAWN_END, keyed by the string
		/// AbsolutePos returns; a lane whose string is not a key throws KeyNotFoundException in
		/// SetPlayerLanePos.
		/// </summary>
		readonly Dictionary<string, float> BOSS_SPAWN_LANE_TIMES              = new Dictionary<string, float>(){ {"left", 2.0f}, {"right", 2.5f}, {"center", 3.0f} };

		/// <summary>
		/// Extra run time per lane, added to BOSS_SPAWN_RUN_TIME; center gets 2.0 + 1.0 = 3.0
		/// seconds, equal to its lane tween time of 3.0.
		/// </summary>
		readonly Dictionary<string, float> BOSS_SPAWN_INTERVAL_DELAY_TIMES    = new Dictionary<string, float>(){ {"left", 0.0f}, {"right", 0.5f}, {"center", 1.0f} };

		// ================================================================================
		//	Wipe.
		// ================================================================================
		Art_GameObjectList			WipeObjectList		= null;
		/// <summary>
		/// Panel id returned by addPanel for the wipe; 0 means the panel could not be added.
		/// WipeOpen's tween1 callback removes it, so every WipeClose is expected to be followed by
		/// a WipeOpen.
		/// </summary>
		ushort 						PnlWipe				= 0;

		// ================================================================================
		//	Member.
		// ================================================================================
		protected BattleCutinComponent	component;

		/// <summary>
		/// Coroutine handles kept only so WinDirectionSkip can stop the death, win and win-pose
		/// scenes when the skip button is pushed.
		/// </summary>
		Coroutine					bossDie;
		Coroutine					win;
		Coroutine					winPause;

		/// <summary>
		/// Panel id and component of the skip button panel, created after the death cleanup
		/// finishes and removed when the WIN step of OnEndDirection runs.
		/// </summary>
		ushort skipPanel;
		PnlSkipComponent skipComponent;

		/// <summary>
		/// Set by WinDirection and removed by GoodJobDirection.
		/// </summary>
		ushort m_uiwin					= 0;					///< ウィンドウ
		/// <summary>
		/// Created in CheckUIReady and carries the BattleCutinComponent used by StartCutin and
		/// EndCutin; removed early when a training skip ends the battle.
		/// </summary>
		protected ushort PnlCutin				= 0;					///< パネルカットイン
		/// <summary>
		/// True while the training-skip confirmation dialog is open; blocks a second dialog and
		/// lets SkipModalClose close only this dialog.
		/// </summary>
		private bool IsSkipOpen = false;
		/// <summary>
		/// Set once the training skip has been sent; PushBattleEnd checks it to run the boss death
		/// scene straight away.
		/// </summary>
		private bool IsSendTrainingSkip = false;
		/// <summary>
		/// Filled by ResJoinRoom or ResRejoinRoom during loading; enemy spawning, turn info setup
		/// and the start-of-play updates all read it, so they rely on the join response having
		/// arrived first.
		/// </summary>
		private JoinRoomInfo m_JoinRoomInfo;						// Raid入室情報
		/// <summary>
		/// Socket to the battle server; ticked in both late-update hooks and disconnected on
		/// release.
		/// </summary>
		private ServerPear m_pear = new ServerPear();				// 通信
		/// <summary>
		/// Panel id of the revival countdown dialog opened in WAITING_FOR_MY_REVIVAL_START.
		/// </summary>
		private ushort m_ui_continue;
		/// <summary>
		/// Seconds left on the revival countdown; set to 10.0 when the dialog opens and decreased
		/// by Time.deltaTime each frame.
		/// </summary>
		private float m_waitTime;

		// ================================================================================
		//	制御.
		// ================================================================================
		public BossTask( ushort stageid, bool isStageChange, StageChangeArgs args) : base( stageid, isStageChange, args) {

			// Flags the base task as a boss stage.
			IsBoss = true;
			// Keeps the device screen from dimming while the battle runs.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
		
		/// <summary>
		/// Single completion callback for every scene coroutine. Each coroutine sets
		/// m_directionState when it starts, so this switch sees the step that just ended:
		/// BOSS_SPAWN leads to wipe close, wipe open, skill deal and then play; BOSS_DEAD leads to
		/// win plus win poses, then WIN to the group photo, then GOOD_JOB to the result. States
		/// without a case end the chain.
		/// </summary>
		void OnEndDirection() {
			switch( m_directionState) {
				case eDIRECTIONSTATE.BOSS_SPAWN:
					// While the wipe covers the screen, OnWipeEnd snaps players from their running
					// tweens into the normal layout.
					G.dataloadManager.StartCoroutine( WipeCloseDirection( OnEndDirection));
					break;	
				case eDIRECTIONSTATE.BOSS_SPAWN_WIPE_CLOSE:
					// With the screen covered, apply the enemy state and targets from the join
					// response, kill players at zero HP and reset idle motions; targets are only
					// set for lanes that have a player.
					ForceUpdateEnemyStatus( m_JoinRoomInfo.m_EnemyInfo);
					InitializePlayerParameter();
					UpdateNextTurnReady();
					foreach( KeyValuePair<eLANETYPE, byte> target in m_JoinRoomInfo.m_Targets) {
						if (m_players.ContainsKey(target.Key) == false) continue;
						m_players[target.Key].m_target = target.Value;
					}
					// Uncovers the screen; its completion runs the total-power and first-deal
					// scene.
					G.dataloadManager.StartCoroutine( WipeOpenDirection( OnEndDirection));
					break;	
				case eDIRECTIONSTATE.BOSS_SPAWN_WIPE_OPEN:
					G.dataloadManager.StartCoroutine( SkillDealRendition( OnEndDirection));
					break;
				case eDIRECTIONSTATE.BOSS_SKILL_DEAL :
					// Leaves the scene chain; StartPlayingSpawnLater sends the first-ready request
					// and waits for the first turn push.
					m_directionState = eDIRECTIONSTATE.NONE;
					StartPlayingSpawnLater();
					break;
				case eDIRECTIONSTATE.BOSS_DEAD:
					// Starts the win banner and the staggered win poses side by side; only
					// WinDirection reports back here, and both handles are kept for
					// WinDirectionSkip.
					G.audioManager.PlayBGM( 5, 1.0f);
					win = G.dataloadManager.StartCoroutine( WinDirection( OnEndDirection));
					winPause = G.dataloadManager.StartCoroutine( WinPause( null));
					
					// Setting the stage state to NONE makes OnLateUpdateEvent's state switch do
					// nothing during the victory scenes.
					m_stageState = eSTAGESTATE.NONE;
					break;
					
				case eDIRECTIONSTATE.WIN:
					// Removes the skip panel whether WIN was reached by the timer or by the skip
					// button.
					m_uiManager.remove(skipPanel);
					G.dataloadManager.StartCoroutine( GoodJobDirection( OnEndDirection));
					break;
				case eDIRECTIONSTATE.GOOD_JOB:
					m_directionState = eDIRECTIONSTATE.NONE;
					CameraChange( eCAMERAINDEX.LIKE);
					
					// A training stage with a non-zero victory_featureguide_id shows the feature
					// guide first; WAITING_FOR_RESULT is set only from the guide's close callback.
					// Other stages go to the result straight away.
					if (m_stage.stage_type == eSTAGETYPE.TRAINING
					&& m_stage.victory_featureguide_id != 0)
					{
						m_stageState = eSTAGESTATE.WAITING_FOR_FEATUREGUIDE;
						FeatureGuideTask.OpenFeatureGuide((FeatureGuideTask.eGUIDEID)m_stage.victory_featureguide_id, () => {
							m_stageState = eSTAGESTATE.WAITING_FOR_RESULT;
						});
					}
					else
					{
						m_stageState = eSTAGESTATE.WAITING_FOR_RESULT;
					}
					break;
			}
		}

		/// <summary>
		/// For each lane, teleports the lane root to its SPAWN_START position and tweens it
		/// linearly to SPAWN_END over that lane's time, e.g. a left lane moves in 2.0 seconds.
		/// Positions are looked up by the lane's absolute position string.
		/// </summary>
		void SetPlayerLanePos( eLANETYPE[] lanes) {
			LaneGroupPosInfo start = m_laneGroup.getLaneGroupPosInfo( eLANEINDEX.SPAWN_START);
			LaneGroupPosInfo end   = m_laneGroup.getLaneGroupPosInfo( eLANEINDEX.SPAWN_END);
			foreach( eLANETYPE lane in lanes) {
				string uilane = lane.AbsolutePos();
				m_playerLaneRoot[lane].transform.localPosition = start.getLanePosInfo(uilane).pos;
				iTween.MoveTo( m_playerLaneRoot[lane],
                               iTween.Hash(
                                    "position", end.getLanePosInfo(uilane).pos,
                                    "time", BOSS_SPAWN_LANE_TIMES[uilane],
                                    "easetype", iTween.EaseType.linear
                                )
                               );
			}
		}

		/// <summary>
		/// Places each living character of the lane in the SPAWN_START formation, then runs it to
		/// the next SPAWN_END slot in local space. Dead characters are skipped without using a
		/// slot, so with one of three dead the two survivors take slots 0 and 1; end.pos needs at
		/// least as many entries as living characters.
		/// </summary>
		void SetPlayerIntervalPosLane( eLANETYPE lane, float delay) {
			CharacterInterval end = m_intervalGroup.getInterval(eINTERVALINDEX.SPAWN_END);
			int cnt = 0;
			foreach(PlayerModel player in m_players[lane].characters.Values) {
				if(player.IsDead()) continue;
				player.ApplyInterval( eINTERVALINDEX.SPAWN_START);
				player.Walk( eUNITMOTION.RUN, BOSS_SPAWN_RUN_TIME + delay);
				iTween.MoveTo( player.UnitObject,
                               iTween.Hash(
                                    "position", end.pos[cnt++],
                                    "time",  BOSS_SPAWN_RUN_TIME + delay,
                                    "easetype", iTween.EaseType.linear,
                                    "islocal", true
                                )
                               );
			}
		}		

		/// <summary>
		/// Gives each lane's runners its lane delay, so the three lanes arrive one after another.
		/// </summary>
		void SetPlayerIntervalPos( eLANETYPE[] lanes) {
			foreach( eLANETYPE lane in lanes) {
				string uilane = lane.AbsolutePos();
				SetPlayerIntervalPosLane( lane, BOSS_SPAWN_INTERVAL_DELAY_TIMES[uilane]);
			}
		}

		/// <summary>
		/// Opening boss scene: starts all lane and character tweens, hides name plates, turns the
		/// boss root toward the player's lane, starts enemies, closes the header, switches camera
		/// and fades in, then waits for the camera animation length returned by CameraChange before
		/// calling action.
		/// </summary>
		public override IEnumerator BossSpawnDirection( Action action) {
			m_directionState = eDIRECTIONSTATE.BOSS_SPAWN;

			SetPlayerLanePos( eLANETYPE_Ext.CenterLeftRight());
			SetPlayerIntervalPos( eLANETYPE_Ext.CenterLeftRight());

			// 各プレイヤーネームを非表示.
			foreach(UserNamePlate plate in m_pnameobjs.Values) {
				plate.SetActive(false);
			}

			// Boss faces the local player's lane during the spawn; OnWipeEnd later turns it toward
			// the lane stored on the main target.
			m_objs[eGOBJID.BOSS_ROOT].transform.eulerAngles = getEnemyIdleAngles( m_myLane);	
			foreach( UnitModel enemy in m_enemyGroupList) {
				enemy.BattleStart();
			}
				
			BattleHeader.PlayTween( BattleHeaderComponent.eAnimationType.CLOSE, null);

			float animTime = CameraChange( eCAMERAINDEX.BOSS_SPAWN);

			LoadTaskManager.FadeIn( null);

			yield return new WaitForSeconds( animTime);
			
			if( action != null) action();
		}
		
		/// <summary>
		/// Runs when the wipe fully covers the screen. It returns at once when no wipe panel is
		/// loaded. Tweens are stopped before snapping to the NORMAL layout; otherwise a
		/// still-running iTween would keep moving roots and characters after the snap.
		/// </summary>
		void OnWipeEnd( bool isCameraChange) {
			
			if( WipeObjectList == null) return;

			iTween.Stop( m_playerLaneRoot[eLANETYPE.CENTER]);
			iTween.Stop( m_playerLaneRoot[eLANETYPE.LEFT]);
			iTween.Stop( m_playerLaneRoot[eLANETYPE.RIGHT]);

			// Lane roots go to their normal battle positions; only living characters get the
			// normal formation below.
			applyPlayerLanePositions( eLANEINDEX.NORMAL);

			foreach(PlayerController player in m_players.Values) {
				foreach(PlayerModel character in player.characters.Values) {
					if (character.IsDead()) continue;
					iTween.Stop( character.UnitObject);
					character.ApplyInterval( eINTERVALINDEX.NORMAL);
				}
			}
			// 各プレイヤーネームを表示.
			foreach(UserNamePlate plate in m_pnameobjs.Values) {
				plate.SetActive(true);
			}
			
			m_objs[eGOBJID.BOSS_ROOT].transform.eulerAngles = getEnemyIdleAngles( m_units[m_mainTarget].Lane);
			
			BattleHeader.PlayTween( BattleHeaderComponent.eAnimationType.OPEN, null);

			// Only the spawn wipe switches to the default camera; the battle-event wipe keeps the
			// current one.
			if( isCameraChange == true)
				CameraChange( eCAMERAINDEX.DEFAULT);
		}
		
		/// <summary>
		/// Adds the wipe panel, plays its tween0 and polls once per frame until the tween callback
		/// has run OnWipeEnd, then waits another 0.5 seconds before calling action. The panel is
		/// left open for WipeOpen to play and remove.
		/// </summary>
		IEnumerator WipeClose(  Action action, bool isCameraChange) {
			
			PnlWipe = m_uiManager.addPanel( "UI/Battle/Component/pre_Pnl_battleWipe_00");
			
			if( PnlWipe == 0) {
				Debug.Log( "pre_Pnl_battleWipe_00 resource none");
				yield return null;
			}
			
			WipeObjectList = m_uiManager.getTransform( PnlWipe).GetComponent<Art_GameObjectList>();
			if( WipeObjectList == null) {
				Debug.Log( "pre_Pnl_battleWipe_00 GameObjectList none");
				yield return null;
			}

			bool IsWipeEnd              = false;

			// Runs OnWipeEnd before raising the flag, so the layout snap is complete when the loop
			// below exits.
			WipeObjectList.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play( () => {
				OnWipeEnd( isCameraChange);
				IsWipeEnd = true;
			});
			
			while( !IsWipeEnd)
			{
				yield return new WaitForEndOfFrame();
			}

			yield return new WaitForSeconds( 0.5f);

			if( action != null) action();
		}

		/// <summary>
		/// Spawn-sequence wipe: records BOSS_SPAWN_WIPE_CLOSE for OnEndDirection and switches to
		/// the default camera.
		/// </summary>
		public override IEnumerator WipeCloseDirection( Action action) {
			m_directionState = eDIRECTIONSTATE.BOSS_SPAWN_WIPE_CLOSE;
			yield return WipeClose( action, true);
		}
		
		/// <summary>
		/// Same wipe for battle events; leaves m_directionState untouched and keeps the camera.
		/// </summary>
		public override IEnumerator BattleEvent_WipeClose( Action action) {
			yield return WipeClose( action, false);
		}
		
		/// <summary>
		/// Plays tween1 on the panel left by WipeClose; the callback removes the panel and clears
		/// WipeObjectList, so a later OnWipeEnd returns without acting. Waits 0.5 seconds after the
		/// tween before calling action.
		/// </summary>
		IEnumerator WipeOpen( Action action) {
			
			if( WipeObjectList == null) {
				Debug.Log( "pre_Pnl_battleWipe_00 GameObjectList none");
				yield return null;
			}
			
			bool IsWipeEnd = false;

			WipeObjectList.FindByName("tween1").GetComponent<Art_UIPlayTweens>().Play( () => {
				m_uiManager.remove(PnlWipe);
				WipeObjectList = null;
				IsWipeEnd = true;
			});
			
			while( !IsWipeEnd)
			{
				yield return new WaitForEndOfFrame();
			}

			yield return new WaitForSeconds( 0.5f);

			if( action != null) action();
		}
		
		/// <summary>
		/// Records BOSS_SPAWN_WIPE_OPEN so OnEndDirection moves on to the skill deal.
		/// </summary>
		public override IEnumerator WipeOpenDirection( Action action) {
			m_directionState = eDIRECTIONSTATE.BOSS_SPAWN_WIPE_OPEN;
			yield return WipeOpen( action);
		}
		
		public override IEnumerator BattleEvent_WipeOpen( Action action) {
			yield return WipeOpen( action);
		}
		
		/// <summary>
		/// Shows each lane's total power, then the first-turn skill deal. Each displayed lane is
		/// added to a pending list and DispTotalPower gets a callback that removes it; the
		/// coroutine waits while the list is not empty, so all lanes finish before
		/// FirstTurnDealRendition starts. A callback that never fires keeps this loop waiting.
		/// </summary>
		public override IEnumerator SkillDealRendition( Action action = null) {
			
			m_directionState = eDIRECTIONSTATE.BOSS_SKILL_DEAL;

			List<eLANETYPE> isTotalPowerDisplays = new List<eLANETYPE>();
			foreach( var names in m_pnameobjs) {
				//練習場はCポジションしか表示しない
				if ((m_stage.stage_type == eSTAGETYPE.TUTORIAL)
					&&	(( names.Key == eLANETYPE.LEFT ) || ( names.Key == eLANETYPE.RIGHT)))
				{
					// Tutorial stages show only the center lane's power.
					continue;
				}
				
				
				isTotalPowerDisplays.Add( names.Key);
				
				// The lane comes back as the callback parameter, so each call removes the lane it
				// reports rather than the loop variable.
				Action<eLANETYPE> dispTotalPowerAction = ( lane) => {
					isTotalPowerDisplays.RemoveAll( ( eLANETYPE item) => {
						return item == lane;
					});
				};
				
				G.g_stageTask.DispTotalPower( G.g_stageTask.m_players[names.Key].userinfo, names.Value.TextObject, dispTotalPowerAction);
			}
			
			while( isTotalPowerDisplays.Count > 0)
				yield return null;
			
			// Runs the deal scene as its own coroutine and waits for it to finish before calling
			// action.
			yield return G.dataloadManager.StartCoroutine(G.g_stageTask.CommandInput.FirstTurnDealRendition());
			
			if( action != null) action();
		}

		/// <summary>
		/// Starts the skill cutin and reports whether the combined finisher triggers. Every lane's
		/// bet skill is shown, then for each decided command with a non-zero skill id it is hidden
		/// again, the weapon readied and the unit entered into the cutin. equals stays true while
		/// every entered skill has the same SameMark as the first one. Skills with id 0 are skipped
		/// but still counted in DecidedCommands.
		/// </summary>
		public override bool StartCutin() {
			eMARKCATEGORY targetmark = eMARKCATEGORY.NONE;
			bool equals = true;

			foreach( PlayerController player in m_players.Values) {
				CommandInput.SetBetSkillHide( player.userinfo.uilane, false);
			}

			// カットイン開始.
			foreach( byte localnpcid in GetCommandLocalNpcIDList()) {
				PlayerModel unit = (PlayerModel)G.g_stageTask.m_units[localnpcid];
				if( unit.m_NowSkill.m_skillid == 0) continue;
				PlayerController player = GetPlayerController( localnpcid);
				if( player == null) continue;

				CommandInput.SetBetSkillHide( player.userinfo.uilane, true);
				unit.WeaponReady();
				component.Entry( player, unit);
				// The first entered skill sets targetmark; any later mismatch turns equals off for
				// good.
				if( equals == true) {
					if( targetmark != eMARKCATEGORY.NONE) {
						if( unit.m_NowSkill.skillParam.SameMark != targetmark) equals = false;
					}
					else {
						targetmark = unit.m_NowSkill.skillParam.SameMark;
					}
				}
			}

			// 鬼神無双の成立計算.
			bool oni = false;
			// Triggers only when the main target is fainted, all entered marks match and are
			// SLASH, SPEAR or SMASH, and exactly 3 commands were decided. Three SPEAR skills on a
			// fainted boss return true; SPEAR, SPEAR, SMASH return false.
			if( m_units[G.g_stageTask.m_mainTarget].IsFaint()) {
				if( equals == true) {
					if( targetmark == eMARKCATEGORY.SLASH || targetmark == eMARKCATEGORY.SPEAR || targetmark == eMARKCATEGORY.SMASH) {
						if( m_CurrentTurnInfo.DecidedCommands.Count == 3) {
							oni = true;
						}
					}
				}
			}

			// Hides target lines and opens the cutin, passing the result so the component can play
			// the finisher variant.
			TargetLine.SetAllActive( false);
			CommandInput.PlayCutinOpen();
			component.WipeIn( oni);

			return oni;
		}

		/// <summary>
		/// Closes the cutin, ends command input and hides each lane's bet skill.
		/// </summary>
		public override void EndCutin() {
			component.WipeOut();
			CommandInput.EndCommandInput( null);
			CommandInput.PlayCutinClose();
			foreach( PlayerController player in m_players.Values) {
				CommandInput.SetBetSkillHide( player.userinfo.uilane, true);
			}
		}

		/// <summary>
		/// Starts the victory sequence: sends a stage-clear tracking event, marks the basic
		/// training as finished on its first clear and switches the scenario view, stops BGM and
		/// plays a jingle, closes the skip dialog, status and menu, then runs DieDirectionCleanup.
		/// Its callback adds the skip panel and starts BossDieDirection with OnEndDirection.
		/// </summary>
		public override void PlayBossDieDirection() { 
			AppsFlyerSendTrackEvent.SendStageClearEvent(m_stage.boss_stage_id);
			if (m_stageid == Constants.BASIC_TRAINING_MASTER_STAGE_ID && G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.TRAINING_FINISH) == false) {
				G.TutorialFlagControl.SetVisited(G.eTUTORIALFLAG.TRAINING_FINISH);
				QuestTask.SetMainScenarioViewMode(QuestAreaSelectMainScenarioComponent.eViewMode.Episode);
			}
			G.audioManager.StopBGM();
			G.audioManager.PlaySE( 3005, eSOUNDPRIORITY.JINGLE_SE);

			SkipModalClose();

			BattleHeader.BattleStatus.ForceClose();
			BattleHeader.SetMenuActive(false);
			
			G.dataloadManager.StartCoroutine( DieDirectionCleanup( () => {
				skipPanel = m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_BattleUiMovieSkip");
				skipComponent = m_uiManager.getGameObject(skipPanel).AddComponent<PnlSkipComponent>();
				// Pushing skip jumps straight to the group photo through WinDirectionSkip.
				skipComponent.OnPushAction = WinDirectionSkip;
				skipComponent.SetActiveSkipButton(false);
				skipComponent.PlayTween( PnlSkipComponent.eAnimationType.OPEN, null);
				// Handle kept so WinDirectionSkip can stop the death scene mid-way.
				bossDie = G.dataloadManager.StartCoroutine( BossDieDirection( OnEndDirection));
			}));
		}
		

		
		/// <summary>
		/// Jumps to the photo step: sets WIN, stops whichever of the death, win and win-pose
		/// coroutines have started (null handles are skipped), leaves the boss in its dead pose and
		/// restarts the BGM. Calling OnEndDirection with WIN then removes the skip panel and runs
		/// GoodJobDirection.
		/// </summary>
		void WinDirectionSkip() {
			m_directionState = eDIRECTIONSTATE.WIN;
			if (bossDie != null) {
				G.dataloadManager.StopCoroutine( bossDie);
			}
			if (win != null) {
				G.dataloadManager.StopCoroutine( win);
			}
			if (winPause != null) {
				G.dataloadManager.StopCoroutine( winPause);
			}
			
			m_units[m_mainTarget].SetIdleMotion( LANRIVEX.Units.eUNITMOTION.DEADPOSE);
			m_units[m_mainTarget].Fighting();
			
			G.audioManager.PlayBGM( 5, 1.0f);
			
			OnEndDirection();
		}
		
		/// <summary>
		/// Clears the battlefield after the boss falls: sets BOSS_DEAD, resets the field color,
		/// clears character states, releases guard poses, destroys gaze lanes and effects, removes
		/// leftover counter enemies, the status panel, gauges and command input, closes the header
		/// and kills lesser enemies. It waits 1 second only when some character left a guard pose,
		/// so that motion can play.
		/// </summary>
		public override IEnumerator DieDirectionCleanup( Action action) {
			m_directionState = eDIRECTIONSTATE.BOSS_DEAD;

			m_fieldModel.ResetColor();

			foreach(PlayerController player in m_players.Values) {
				foreach(PlayerModel character in player.characters.Values) {
					character.AllClean();
				}
			}
			
			bool isGuardOut = false;
			foreach(PlayerController player in m_players.Values) {
				foreach(PlayerModel character in player.characters.Values) {
					if ( character.IsGuardPose() ) {
						character.GuardOut();
						isGuardOut = true;
					}
				}
			}
			
			// Destroys each gaze lane object, then empties the dictionary.
			foreach( GameObject obj in G.g_stageTask.gazeLanes.Values)
				GameObject.Destroy( obj);
			gazeLanes.Clear();
			
			m_effectManager.CleanUp();
			m_spriteEffectManager.CleanUp();
			
			//カウンターで残っているエネミーを消す
			m_enemies.CleanupTarget();

			// Removes the battle status panel using its id in m_uiids.
			m_uiManager.remove( m_uiids[eUIID.BATTLESTATUS]);
			
			PlayerHpBuffGauge.CleanUp();
			CommandInput.CleanUp();
			BattleHeader.PlayTween( BattleHeaderComponent.eAnimationType.CLOSE, null);
			foreach( UnitModel enemy in m_enemyUnits) {
				if (enemy.Param.NpcType == eNPCTYPE.LESSER)
					enemy.Dying();
			}
			
			if( isGuardOut)
			{
				yield return new WaitForSeconds( 1.0f);
			}

			if( action != null) action();
		}
		
		/// <summary>
		/// Adds the boss death panel and plays its tweens, kills the main target when it is present
		/// in m_units, switches to the death camera and calls action after a fixed 5 seconds.
		/// </summary>
		public override IEnumerator BossDieDirection( Action action) {

			ushort bossdie = m_uiManager.addPanel( "UI/Battle/Component/Pnl_BossDie");
			m_uiManager._TestTweenGroupChildlenPlay( bossdie, 0);

			if (m_units.ContainsKey(m_mainTarget))
				m_units[ m_mainTarget].Dying();
			
			CameraChange( eCAMERAINDEX.BOSS_DIE);
			yield return new WaitForSeconds(5.0f);
			if( action != null) action();
		}
		
		/// <summary>
		/// Victory pose scene: sets WIN, hides the boss, snaps lane roots to the WIN layout, stops
		/// character tweens and applies the WIN formation with normal idle, switches camera, shows
		/// the win banner and calls action after 6 seconds.
		/// </summary>
		public override IEnumerator WinDirection( Action action) {

			m_directionState = eDIRECTIONSTATE.WIN;

			m_units[m_mainTarget].Hide();
			applyPlayerLanePositions( eLANEINDEX.WIN);

			foreach(PlayerController player in m_players.Values) {
				foreach(PlayerModel character in player.characters.Values) {
					iTween.Stop( character.UnitObject);
					character.ApplyInterval( eINTERVALINDEX.WIN);
					character.SetIdleMotion( eUNITMOTION.NORMAL);
					character.Fighting();
				}
			}

			CameraChange( eCAMERAINDEX.WIN);

			m_uiwin = m_uiManager.addPanel( "UI/Battle/Component/Pnl_PlayerWin");
			m_uiManager._TestGuiPlay( m_uiwin);
			yield return new WaitForSeconds( 6.0f);
			if( action != null) action();
		}

		/// <summary>
		/// Plays win motions one unit at a time in the order 4,5,6,1,2,3,7,8,9. Each id waits 0.2
		/// seconds, and ids where (id - 1) % 3 == 2 (3, 6 and 9) add 1.6 seconds, so groups finish
		/// after 6, 3 and 9. Missing ids still wait; the full run takes 9 × 0.2 + 3 × 1.6 = 6.6
		/// seconds.
		/// </summary>
		public override IEnumerator WinPause( Action action) {

			List<byte> NpcIDs = new List<byte>() {4,5,6,1,2,3,7,8,9};
			
			foreach(byte id in NpcIDs) {
				if( m_units.ContainsKey(id)) {
					m_units[ id].Win();
				}

				yield return new WaitForSeconds( 0.2f);
				if( ((id) - 1) % 3 == 2)
				{
					yield return new WaitForSeconds( 1.6f);
				}
			}

			if( action != null) {
				action();
			}
		}
		
		/// <summary>
		/// Group photo: sets GOOD_JOB, removes the win banner, moves each lane root to its PHOTO
		/// position and angle for its UI lane, puts characters in the PHOTO formation, shows the
		/// boss in its dead pose and switches to the LIKE camera. It then waits about 0.5 seconds,
		/// summing Time.deltaTime once per frame.
		/// </summary>
		public override IEnumerator GoodJobDirection( Action action) {

			m_directionState = eDIRECTIONSTATE.GOOD_JOB;

			m_uiManager.remove(m_uiwin);

			foreach(PlayerController player in m_players.Values) {
				m_playerLaneRoot[player.userinfo.lane].transform.localPosition = ConvertLanePosInfo(eLANEINDEX.PHOTO, player.userinfo.uilane).pos;
				foreach(PlayerModel character in player.characters.Values) {
					iTween.Stop( character.UnitObject);
					character.ApplyInterval( eINTERVALINDEX.PHOTO);
					character.SetIdleMotion( eUNITMOTION.NORMAL);
					character.Fighting();
				}
				m_playerLaneRoot[player.userinfo.lane].transform.eulerAngles = ConvertLanePosInfo(eLANEINDEX.PHOTO, player.userinfo.uilane).angle;
			}

			m_units[m_mainTarget].Show();
			// The boss unit is used as a MonsterModel to play the dead pose directly on its
			// motion.
			var boss = m_units[m_mainTarget] as MonsterModel;
			boss.m_motion.Play( eUNITMOTION.DEADPOSE, 0.0f);

			CameraChange( eCAMERAINDEX.LIKE);

			float waitTime = 0.5f;
			while( waitTime > 0.0f)
			{
				waitTime -= Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}

			if( action != null) action();
		}
		
		/// <summary>
		/// Runs the left and right lanes in from the spawn start: switches their layer, hides their
		/// name plates, starts the same tweens as the boss spawn, waits 3.5 seconds, longer than
		/// the longest left/right run of 2.5 seconds, then shows the plates again.
		/// </summary>
		public override IEnumerator PlayersComeRunning( Action action) {

			foreach (eLANETYPE lane in eLANETYPE_Ext.LeftRight())
			{
				ChangeLayer.Change( m_playerLaneRoot[lane], ChangeLayer.eLAYER.DEFAULT, true);
				m_pnameobjs[lane].SetActive(false);
			}
			
			SetPlayerLanePos( eLANETYPE_Ext.LeftRight());
			SetPlayerIntervalPos( eLANETYPE_Ext.LeftRight());

			yield return new WaitForSeconds(3.5f);

			foreach (eLANETYPE lane in eLANETYPE_Ext.LeftRight())
			{
				m_pnameobjs[lane].SetActive(true);
			}
			
			
			if( action != null)
				action();
		}
		

		/// <summary>
		/// Called repeatedly while loading. Each case either moves m_loadState on itself or waits
		/// for a callback or protocol to do it: data, battle start, server connect, join room
		/// (ResJoinRoom then sets WAITING_LOAD_HIERARCHIE), hierarchy, field, enemies, enemy
		/// models, player, UI, turn data and LOAD_COMPLETE. States without a case fall to default,
		/// which switches to LOAD_ERROR once WebRequestManager reports a fatal API error.
		/// </summary>
		protected override void LoadStageData() {
			
			switch( m_loadState) {
				case eSTAGELOADSTATE.WAITING_LOAD_DATA:
					CheckDataReady();
					break;
				case eSTAGELOADSTATE.WAITING_REQUEST_BATTLESTART:
					CheckBattleStart();
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE:
					CreateHierarchie();
					LoadCameraAnimations( m_stage.boss_camera);
					CameraChange( eCAMERAINDEX.DEFAULT);
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_FIELD:
					CheckFieldReady( m_stage.boss_model_id);
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_ENEMY:
					// The boss always takes local npc id 100 and becomes the main target; region
					// and lesser lookups elsewhere rely on this id.
					SpawnMonster( eLANETYPE.BOSS, 100);
					
					m_mainTarget = 100;
					// Summoned lesser enemies from the join response are spawned with their target
					// positions.
					foreach (byte localNpcID in m_JoinRoomInfo.m_EnemyInfo.m_zakos.Keys)
					{
						UnitModel enemy = SpawnMonster( eLANETYPE.BOSS, localNpcID);
						enemy.TargetPos = m_JoinRoomInfo.m_EnemyInfo.m_zakos[localNpcID].m_position;
					}
					// Enemy model checks run on later calls until CreateEnemyGroup succeeds.
					m_loadState = eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL_LOAD;

					break;
				case eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL_LOAD:
					CheckEnemyReady();
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL:
					CheckEnemyModelReady();
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_PLAYER:
					CheckMyPlayerReady();
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_UI:
					CheckUIReady();
					break;
				case eSTAGELOADSTATE.WAITING_UPDATE_ENEMYDATA:
					// Builds the current turn state from the join response; HandleMessageEvent
					// ignores messages until LOAD_COMPLETE is set.
					G.g_stageTask.m_CurrentTurnInfo.Initialize( m_JoinRoomInfo);
					m_loadState = eSTAGELOADSTATE.LOAD_COMPLETE;

					break;
				case eSTAGELOADSTATE.LOAD_ERROR:
					TriLogger.LogError( "loadState:" + m_loadState + " Error");
					break;
				case eSTAGELOADSTATE.LOAD_COMPLETE:
					break;
				default:
					// Covers waiting states such as the battle start or join responses, which only
					// leave through their callbacks or protocols.
					if (WebRequestManager.IsEmergenceFatalApiError)
						m_loadState = eSTAGELOADSTATE.LOAD_ERROR;
					break;
				case eSTAGELOADSTATE.WAITING_REQUEST_SERVER_CONNECT:
					// Handled after the default label, so these states do not reach the
					// fatal-error check above.
					CheckServerConnect();
					break;
				case eSTAGELOADSTATE.WAITING_REQUEST_JOIN_ROOM:
					CheckRequestJoinRoom();
					break;
			}
			
		}
		
		/// <summary>
		/// Loads the stage tables and moves to the battle start request; a false from LoadFiles
		/// stops loading with LOAD_ERROR.
		/// </summary>
		void CheckDataReady() {
			if( m_loadState != eSTAGELOADSTATE.WAITING_LOAD_DATA)
				return;
			
			if( LoadFiles() == false)
			{
				m_loadState = eSTAGELOADSTATE.LOAD_ERROR;
				return;
			}

			// 指示.
			m_loadState = eSTAGELOADSTATE.WAITING_REQUEST_BATTLESTART;
		}
		
		/// <summary>
		/// Loads the stage's npc, tier and UI target pattern tables from CSV files named by the
		/// stage string with the nt, tt and ui prefixes, then the camera group. Colors, shake and
		/// mask data are copied from the ArtParams scene object, and training stages also load tips
		/// and time masters.
		/// </summary>
		bool LoadFiles() {

			m_dbNpcTable = Npc.LoadFromCsv( "Stages/" + NyIDParser.StageStringFromID(m_stage.boss_stage_id) + "/nt" + NyIDParser.StageStringFromID(m_stage.boss_stage_id));
			
			m_tierTableParamHolder = new ParamHolder<byte>();
			m_tierTableParamHolder.LoadFromCSV( "Data/", "Stages/" + NyIDParser.StageStringFromID(m_stage.boss_stage_id) + "/tt" + NyIDParser.StageStringFromID(m_stage.boss_stage_id), 0);
			
			m_uiTargetPatternParamHolder = new ParamHolder<byte>();
			m_uiTargetPatternParamHolder.LoadFromCSV( "Data/", "Stages/" + NyIDParser.StageStringFromID(m_stage.boss_stage_id) + "/ui" + NyIDParser.StageStringFromID(m_stage.boss_stage_id), 0);
			
			LoadCameraGroup(m_stage.boss_camera );
			
			// Requires an object named ArtParams with Art_GParams in the scene; without it
			// GameObject.Find returns null and this line throws.
			Art_GParams gParam = GameObject.Find("ArtParams").GetComponent<Art_GParams>();
			m_colorData = gParam.OtherColor;
			m_chatColorData = gParam.ChatColor;
			m_charnameColorData = gParam.CharacterNameColor;
			m_backGroundColorData = gParam.BackGroundColor;
			m_shakeData = gParam.ShakeInfo;
			
			m_maskData = gParam.CharacterMask;
			m_enemyMaskData = gParam.EnemyMask;

			if (m_stage.stage_type == eSTAGETYPE.TRAINING)
			{
				m_TrainingTipsMaster = new TrainingTips(m_stage.boss_stage_id);
				Debug.Log("[TrainingTips]" + m_TrainingTipsMaster.ToString());
				m_TrainingTimeMaster = new TrainingTime(m_stage.boss_stage_id);
				Debug.Log("[TrainingTime]" + m_TrainingTimeMaster.ToString());
			}

			return true;
		}

		/// <summary>
		/// Prepares the server connection. If chat connect was attempted, chat is stopped and
		/// switched into raid mode. A battle already in progress takes the server address from the
		/// stage arguments and goes straight to connecting; a new battle requests battle info from
		/// the API and waits for ApiBattleInfoComplete.
		/// </summary>
		void CheckBattleStart() {

			if (m_loadState != eSTAGELOADSTATE.WAITING_REQUEST_BATTLESTART)
				return;
			
			if (m_args.m_isTryChatConnect == true) {
				G.taskScheduler.SendMessage( TaskType.ChatTask, ( ushort)ChatMessageID2.STOP, null);
				G.taskScheduler.SendMessage( TaskType.ChatTask, ( ushort)ChatMessageID2.ON_CHATRAID, true);
			}
			
			if( m_args.m_isBattleProgress == true) {
				// A fresh turn info is created for a resumed battle as well, before the rejoin
				// response refills it.
				G.g_stageTask.m_CurrentTurnInfo = new CurrentTurnInfo();
				
				m_serverInfo = new ServerInfo( m_args.m_ipaddress, 
				                               m_args.m_port,
				                               m_args.m_lane);
				
				var chatRoomArg = new ChatJoinRoomArgument(m_args.m_roomid);
				G.taskScheduler.SendMessage( TaskType.ChatTask, ( ushort)ChatMessageID2.JOIN_CHATROOM, chatRoomArg);
				
				m_loadState = eSTAGELOADSTATE.WAITING_REQUEST_SERVER_CONNECT;
			}
			else {
				ApiBattleInfo apiBattleInfo = new ApiBattleInfo();
				apiBattleInfo.Initialize( ApiErrorConfig.eSCREENID.UNSUPPORTED, ApiBattleInfoComplete, ApiBattleInfoError);
				WebRequestManager.WebRequest( apiBattleInfo);
				
				m_loadState = eSTAGELOADSTATE.WAITING_RESPONSE_BATTLESTART;
			}
		}
		
		/// <summary>
		/// A failed battle info request goes through the unread reward check, which ends the stage
		/// either way.
		/// </summary>
		void ApiBattleInfoError(ApiBase data, ApiErrorConfig.eACTION reaction)
		{
			CheckReward();
		}
		
		/// <summary>
		/// Builds the server info from the API response, stores the two drop counts cast to byte,
		/// sets chat messages to the battle type, joins the chat room and moves on to connecting.
		/// </summary>
		void ApiBattleInfoComplete(ApiBase data)
		{
			var apiBattleInfo = (ApiBattleInfo)data;
			
			G.g_stageTask.m_CurrentTurnInfo = new CurrentTurnInfo();
			
			m_serverInfo = new ServerInfo(apiBattleInfo);
			
			m_args.m_dropnum1 = (byte)apiBattleInfo.ApiResponse.Value.BattleStartBoss.DropNum1;
			m_args.m_dropnum2 = (byte)apiBattleInfo.ApiResponse.Value.BattleStartBoss.DropNum2;
			
			G.taskScheduler.PostMessage( TaskType.ChatTask, ( ushort)ChatMessageID2.OFF_CHATTING, eCHAT_MESSAGE_TYPE.BATTLE);
			
			var chatRoomArg = new ChatJoinRoomArgument(m_args.m_roomid);
			G.taskScheduler.SendMessage( TaskType.ChatTask, ( ushort)ChatMessageID2.JOIN_CHATROOM, chatRoomArg);
			
			m_loadState = eSTAGELOADSTATE.WAITING_REQUEST_SERVER_CONNECT;
		}

		/// <summary>
		/// Opens the socket to the stored address and port with its timeout; failure stops loading
		/// with LOAD_ERROR. The next step comes from the JOIN network event in HandleNetworkEvent.
		/// </summary>
		void CheckServerConnect() {
			
			if ( m_loadState != eSTAGELOADSTATE.WAITING_REQUEST_SERVER_CONNECT)
				return;
			
			if (m_pear.Conenct( m_serverInfo.m_ipaddress, m_serverInfo.m_port, m_serverInfo.m_timeout) == false)
			{
				TriLogger.Log( "connect error");
				m_loadState = eSTAGELOADSTATE.LOAD_ERROR;
				return;
			}

			// 指示.
			m_loadState = eSTAGELOADSTATE.WAITING_RESPONSE_SERVER_CONNECT;
		}
		
		/// <summary>
		/// Sends the room request once the socket can send. A resumed non-training battle sends a
		/// rejoin carrying friend code, room and lesser battle count; all other cases send a join
		/// with the inheritance info, or an empty ProtocolInheritance when none was given.
		/// Non-training stages also start raid chat, then loading waits for ResJoinRoom or
		/// ResRejoinRoom.
		/// </summary>
		void CheckRequestJoinRoom() {

			if( m_loadState != eSTAGELOADSTATE.WAITING_REQUEST_JOIN_ROOM)
				return;
			
			if( m_pear.IsSend == false) {
				TriLogger.Log("connection error");
				m_loadState = eSTAGELOADSTATE.LOAD_ERROR;
				return;
			}

			TriLogger.Log( "request:" + C.loginCode + "," + m_args.m_roomid);

			//再接続
			if( m_args.m_isBattleProgress == true && m_stage.stage_type != eSTAGETYPE.TRAINING) {
				var rejoinroom = new ProtocolRequestRejoinRoom();
				rejoinroom.friendCode = G.UserInfo.FriendCode;
				rejoinroom.roomId = (uint)m_args.m_roomid;
				rejoinroom.lesserBattleCount = m_args.m_encountnum;
				m_pear.Send( rejoinroom);
			} else {
				var roomrequest = new ProtocolRequestJoinRoom();
				
				roomrequest.friendCode = G.UserInfo.FriendCode;
				roomrequest.roomId = (uint)m_args.m_roomid;
				roomrequest.lesserBattleCount = m_args.m_encountnum;
				// A request always carries an inheritance object, empty when the stage arguments
				// have none.
				if (m_args.inheritanceInfo == null) {
					roomrequest.inheritance = new ProtocolInheritance();
				} else {
					roomrequest.inheritance = m_args.inheritanceInfo;
				}
				
				m_pear.Send( roomrequest);
			}

			// Training stages skip all chat setup.
			if (m_stage.stage_type != eSTAGETYPE.TRAINING)
			{
				G.taskScheduler.SendMessage( TaskType.ChatTask, ( ushort)ChatMessageID2.ON_CHATTING, true);
				G.taskScheduler.SendMessage( TaskType.ChatTask, ( ushort)ChatMessageID2.START, null);
				G.taskScheduler.PostMessage( TaskType.ChatTask, ( ushort)ChatMessageID2.OFF_CHATTING, eCHAT_MESSAGE_TYPE.BATTLE);
				G.taskScheduler.SendMessage( TaskType.ChatTask, ( ushort)ChatMessageID2.SET_RAIDCHAT_PRESET, ePRESETTYPE.BATTLE);
				
				
				var chatRoomArg = new ChatJoinRoomArgument(m_args.m_roomid);
				G.taskScheduler.SendMessage( TaskType.ChatTask, ( ushort)ChatMessageID2.JOIN_CHATROOM, chatRoomArg);
			}

			m_loadState = eSTAGELOADSTATE.WAITING_RESPONSE_JOIN_ROOM;
		}
		
		/// <summary>
		/// Retried every frame until all enemy models are in the WAITING state and grouped.
		/// </summary>
		void CheckEnemyReady() {
			if (m_loadState != eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL_LOAD)
				return;

			if (CreateEnemyGroup() == false) return;
			
			m_loadState = eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL;
		}

		/// <summary>
		/// Groups enemies once their models are ready. It returns false as soon as any non-null
		/// enemy is not WAITING, and the LocalNpcID check keeps units from earlier passes from
		/// being added twice. Lesser enemies get their interval position, and others are placed at
		/// the origin; all get zero rotation. Npc table ids above 100 are then spawned as region
		/// units on unit 100.
		/// </summary>
		public override bool CreateEnemyGroup()
		{
			foreach (UnitModel enemy in m_enemyUnits)
			{
				if (enemy == null) continue;

				if (enemy.State != eUNITSTATE.WAITING)
				{
					return false;
				}

				if (     enemy.Param.NpcType != eNPCTYPE.BOSS
					  && enemy.Param.NpcType != eNPCTYPE.LESSER)
				{
					continue;
				}

				if (m_enemyGroupList.Exists( (tmp) => {return tmp.LocalNpcID == enemy.LocalNpcID;}))
				{
					continue;
				}

				m_enemyGroupList.Add(enemy);

				// Lesser enemies are placed from their TargetPos; boss-type units sit at the
				// root's origin.
				if ( enemy.Param.NpcType == eNPCTYPE.LESSER)
				{
					SetLesserIntervalPos( enemy);
				}
				else
				{
					enemy.UnitObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				}
				enemy.UnitObject.transform.localRotation = Quaternion.Euler( new Vector3(0.0f, 0.0f, 0.0f));
			}

			foreach (byte nowNpcID in m_dbNpcTable.Keys)
			{
				// Ids up to 100 are skipped: 100 is the boss and lower ids are not regions. For
				// example 101 spawns a region, while 7 and 100 are skipped.
				if (nowNpcID == 100)
				{
					continue;
				}
				if (nowNpcID < 100)
				{
					continue;
				}
				else
				{
					//region
					UnitModel region = SpawnRegionMonster( eLANETYPE.BOSS, nowNpcID, m_units[100]);

					//スポーン出来ていない物はここで作る
					if (region == null)
						continue;
					
					// Region units join the enemy group so turn updates can kill them when they
					// vanish from the server's part list.
					m_enemyGroupList.Add(region);
				}
			}
			return true;
		}

		/// <summary>
		/// Builds the battle UI once: a hidden boss-wait panel and newcomer panel, the cutin panel
		/// with its component, common UI, the boss gauge and a gauge for each lesser enemy, name
		/// plates, command input bound to the local player, and raid chat. Training stages add
		/// tips, hide the classes other than available_class, and on the basic master stage before
		/// its finish flag show a header skip button.
		/// </summary>
		void CheckUIReady() {
			
			if (m_loadState != eSTAGELOADSTATE.WAITING_LOAD_UI)
				return;
			
			m_uiids.Add(eUIID.BOSS_BOSSWAIT, m_uiManager.addPanel( UI.BATTLE.PNL_STARTBOSSWAIT.PANEL));
			
			ActiveBossWaitUI(false);
			
			m_uiids.Add(eUIID.BATTLENEWCOMER, m_uiManager.addPanel( "UI/Battle/Component/Pnl_Newcomer"));
			m_uiManager.setActive(m_uiids[eUIID.BATTLENEWCOMER], false);

			PnlCutin = m_uiManager.addPanel( "UI/Battle/Component/Pre_Pnl_comboCharacter");
			
			Transform selfTransform = m_uiManager.getTransform( PnlCutin);
			// StartCutin and EndCutin use this component.
			component = selfTransform.gameObject.AddComponent<BattleCutinComponent>();

			
			LoadCommonUI();
			m_enemies.AddBossGauge( m_units[m_mainTarget]);
			foreach (UnitModel enemy in m_enemyGroupList)
			{
				if (enemy.Param.NpcType == eNPCTYPE.LESSER)
				{
					m_enemies.AddSummonZako( enemy);
				}
			}
			CreateUserNamePlate();
			
			CommandInput = new CommandInputController();
			// The command buttons call back into OnPushCommand and OnPushCommandDecided.
			CommandInput.Initialize( m_players[m_myLane], OnPushCommand, OnPushCommandDecided);

			m_raidBattleChat = new RaidBattleChatController();
			m_raidBattleChat.Initialize();
			
			if (m_stage.stage_type == eSTAGETYPE.TRAINING)
			{
				m_BattleTipsController = new BattleTipsController();
				m_BattleTipsController.Initialize();
				
				//非レ使用数のチュートリアル限定でcommandInput.SetHideを呼び出します
				var mainClass = m_stage.available_class;
				// Leaves only the stage's available class usable: a KNIGHT stage hides HEALER and
				// HUNTER, and so on. Any other class value hides nothing.
				switch (mainClass)
				{
					case eCLASS.KNIGHT:
						CommandInput.SetHide(m_players[m_myLane].GetCharacterForClass(eCLASS.HEALER).LocalNpcID,
											 eCLASS.HEALER);
						CommandInput.SetHide(m_players[m_myLane].GetCharacterForClass(eCLASS.HUNTER).LocalNpcID,
											 eCLASS.HUNTER);
						break;
					case eCLASS.HEALER:
						CommandInput.SetHide(m_players[m_myLane].GetCharacterForClass(eCLASS.KNIGHT).LocalNpcID,
											 eCLASS.KNIGHT);
						CommandInput.SetHide(m_players[m_myLane].GetCharacterForClass(eCLASS.HUNTER).LocalNpcID,
											 eCLASS.HUNTER);
						break;
					case eCLASS.HUNTER:
						CommandInput.SetHide(m_players[m_myLane].GetCharacterForClass(eCLASS.KNIGHT).LocalNpcID,
											 eCLASS.KNIGHT);
						CommandInput.SetHide(m_players[m_myLane].GetCharacterForClass(eCLASS.HEALER).LocalNpcID,
											 eCLASS.HEALER);
						break;
				}
				//スキップ
				if (m_stageid == Constants.BASIC_TRAINING_MASTER_STAGE_ID
					&& G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.TRAINING_FINISH) == false)
				{
					// The header skip button opens the confirmation dialog from
					// OnPushTrainingSkip; closing the header also closes that dialog.
					BattleHeader.SetActiveSkipButton(true);
					BattleHeader.SetSkipAction(OnPushTrainingSkip);
					BattleHeader.skipCloseAction = SkipModalClose;
				}
			}
			
			
			
			// Next load step copies the join response into the turn info.
			m_loadState = eSTAGELOADSTATE.WAITING_UPDATE_ENEMYDATA;
		}

		/// <summary>
		/// Creates one name plate per player under its lane root, keyed by lane. Color pairs come
		/// from m_charnameColorData entries 1–2 for the center UI lane, 3–4 for left and 5–6 for
		/// right; a player on any other UI lane gets a plate with no name or color set.
		/// </summary>
		protected void CreateUserNamePlate() {
			m_pnameobjs = new Dictionary<eLANETYPE, UserNamePlate>();
			foreach( PlayerController player in m_players.Values) {
				UserNamePlate plate = new UserNamePlate( m_playerLaneRoot[player.userinfo.lane].transform);
				switch( player.userinfo.uilane) {
					case eUILANE.CENTER:
						plate.SetUserName( player.userinfo.username);
						plate.SetUserNameColor(
						    G.g_stageTask.m_charnameColorData[1].color,
						    G.g_stageTask.m_charnameColorData[2].color
						);
						break;
					case eUILANE.LEFT:
						plate.SetUserName( player.userinfo.username);
						plate.SetUserNameColor(
						    G.g_stageTask.m_charnameColorData[3].color,
						    G.g_stageTask.m_charnameColorData[4].color
						);
						break;
					case eUILANE.RIGHT:
						plate.SetUserName( player.userinfo.username);
						plate.SetUserNameColor(
						    G.g_stageTask.m_charnameColorData[5].color,
						    G.g_stageTask.m_charnameColorData[6].color
						);
						break;
				}
				m_pnameobjs.Add( player.userinfo.lane, plate);
			}
		}

		/// <summary>
		/// Closes the modal only when this task's skip dialog is open, so other dialogs are left
		/// alone.
		/// </summary>
		public override void SkipModalClose()
		{
			if (IsSkipOpen == false) { 
				return;
			}
			CommonUITask.CloseModalDialog();
			IsSkipOpen = false;
		}
		
		/// <summary>
		/// Opens the training-skip confirmation, only while PLAYING and below CRITICAL_ERROR.
		/// Repeated taps are ignored while the dialog is open or after the skip has been sent. OK
		/// sends the skip protocol only if the stage is still playing at that moment; both buttons
		/// close the dialog.
		/// </summary>
		private void OnPushTrainingSkip()
		{
			if (m_stageState != eSTAGESTATE.PLAYING) {
				return;
			}
			if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) {
				return;
			}
			
			//二重、三重でタッチしてしまっていた場合のガード処理
			if (IsSkipOpen == true || IsSendTrainingSkip == true)
			{
				// Ignores the tap while the dialog is already open or after the skip has been
				// sent.
				return;
			}
			
			CommonModalWindowData _modalData = new CommonModalWindowData();
			CommonModalWindowData.ButtonSetting skipButton = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, ()=>
			                 {
				// The state is checked again because it may have changed while the dialog was
				// open.
				if (m_stageState == eSTAGESTATE.PLAYING
					&&	m_stageState < eSTAGESTATE.CRITICAL_ERROR)
				{
					//後始末してバトル画面を飛ばす
					ProtocolSendSkipBasicTraining protocol = new ProtocolSendSkipBasicTraining();
					m_pear.Send(protocol);
					// PushBattleEnd checks this flag to start the boss death scene at once.
					IsSendTrainingSkip = true;
				}
				CommonUITask.CloseModalDialog();
				IsSkipOpen = false;
			});
			
			CommonModalWindowData.ButtonSetting backButton = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.close, () =>
			         {
				CommonUITask.CloseModalDialog();
				IsSkipOpen = false;
			});
			
			_modalData.SetButton(backButton, skipButton);
			_modalData.text = String.ConvertString(333682);
			
			CommonUITask.OpenModalDialog(_modalData);
			IsSkipOpen = true;
		}

		/// <summary>
		/// Receives every protocol from m_pear, as assigned in OnAddEvent, and switches on the id
		/// cast to ProTag.eID. Most cases drop the message once m_stageState is at or above
		/// CRITICAL_ERROR, which relies on that enum's ordering. Handlers mostly store data and set
		/// m_CurrentTurnInfo flags; OnLateUpdateEvent and the phase controller act on them later.
		/// </summary>
		void DelivaryProtocol( ushort protocolid, byte[] data) {

			TriLogger.Log( "Received:" + protocolid + "," + data);
			switch( (LANRIVEX.Protocol.ProTag.eID)protocolid) {
                case LANRIVEX.Protocol.ProTag.eID.ResJoinRoom:
					// A join reply that arrives after a critical error is dropped.
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					var joinroom = new ProtocolResponseJoinRoom( data);
					// Result 0 means the join succeeded: the faint flag is cleared before copying
					// and loading resumes with the hierarchy. Any other result goes to the unread
					// reward check, which ends the stage.
					if( joinroom.Result == 0) {
                        joinroom.enemyInfo.faintOccurred = false;
						m_JoinRoomInfo = new JoinRoomInfo( joinroom);
						TriLogger.Log( "ResponseJoinRoom Success:" + joinroom.result);
						
						m_loadState = eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE;

					} else {
						CheckReward();
					}
					break;
                // Another player, or the server, changed a lane's target: moves that lane's marker
                // from its old to its new target and, for lanes other than the local one, points
                // the target line at the new target's body node.
                case LANRIVEX.Protocol.ProTag.eID.PushChangeTarget:
					if( m_stageState != eSTAGESTATE.PLAYING) break;
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					var target = new ProtocolPushChangeTarget( data);
					if (m_players.ContainsKey(target.Lane))
					{
						m_enemies.ChangeTarget( m_players[target.Lane].userinfo.uilane, m_players[target.Lane].m_target, target.localNpcId);
						m_players[target.Lane].setTarget( target.localNpcId);
						if( target.Lane != m_myLane) {
							TargetLine.SetNode( target.Lane, TargetLineComponent.eObject.END, m_units[target.localNpcId].GetNodeTransform( eMODELNODES.BODY).gameObject);
							TargetLine.SetActive( target.Lane, true);
						}
					}

					break;
                // Accepted while playing or waiting for the next turn. Builds the turn's
                // DamageInfo from the damage data, the selected commands and the current tier's
                // skill_target_pattern, stores the faint flags, faint scene and boss direction,
                // and applies last targets for lanes with a player.
                case LANRIVEX.Protocol.ProTag.eID.PushTurnEnd:
					if( m_stageState != eSTAGESTATE.PLAYING && m_stageState != eSTAGESTATE.WAITING_FOR_NEXT_TURN) break;
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					var turnend = new ProtocolPushTurnEnd( data);
					TriLogger.LogW( "TurnEndProtocol:" + turnend.damageInfo);
					// The phase code and the rebirth branch in OnLateUpdateEvent read this flag.
					G.g_stageTask.m_CurrentTurnInfo.m_IsPushTurnEndReceive = true;
					m_DamageInfo = new DamageInfo( turnend.damageInfo, turnend.SelectedCommands, m_CurrentTurnInfo.m_CurrentTierTable.skill_target_pattern);
					G.g_stageTask.m_CurrentTurnInfo.m_IsFaintOccurred = turnend.isFaintOccurred;
					G.g_stageTask.m_CurrentTurnInfo.m_IsFaintChanceAfterUserAttack = turnend.isFaintChanceAfterUserAttack;
					G.g_stageTask.m_CurrentTurnInfo.m_IsFaintChanceAfterEnemyDot = turnend.isFaintChanceAfterEnemyDot;
					G.g_stageTask.m_CurrentTurnInfo.m_FaintScene = turnend.faintScene;
					G.g_stageTask.m_CurrentTurnInfo.m_CurrentBossLane = turnend.BossDirection;

					foreach( KeyValuePair<eLANETYPE, byte> data2 in turnend.LastTargets) {
						if( GetPlayerFromLane( data2.Key) == null) continue;
						GetPlayerFromLane( data2.Key).setTarget( data2.Value);
					}

					TriLogger.LogW( "PushTurnEnd: " + m_DamageInfo);
					break;
                // Stores the next turn's data with the enemy faint flag copied from the message.
                // The flag set here is polled in WAITING_FOR_NEXT_TURN and
                // WAITING_FOR_OTHER_REVIVAL_PUSH.
                case LANRIVEX.Protocol.ProTag.eID.PushNextTurn:
					if( m_stageState == eSTAGESTATE.NONE) break;
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					var nextturn = new ProtocolPushNextTurn( data);
                    nextturn.enemyInfo.faintOccurred = nextturn.isFaintOccurred;
					G.g_stageTask.m_CurrentTurnInfo.m_IsPushNextTurnReceive = true;

					m_NextTurnInfo = new NextTurnInfo( nextturn);

					//次ターン通知はインフォ更新とは別で処理する.
					TriLogger.Log( "PushNextTurn " + nextturn);
					break;
                // While waiting for the next turn this only sends a recover request and returns
                // without reading the message; otherwise it records which lanes are
                // NPC-controlled. GetPlayerFromLane must return a player for all three lanes here.
                case LANRIVEX.Protocol.ProTag.eID.PushTurnStart:
					if( m_stageState == eSTAGESTATE.NONE) break;
					
					if( m_stageState == eSTAGESTATE.WAITING_FOR_NEXT_TURN) {
						m_pear.Send( new ProtocolSendRecover());	//リトライ用データ
						SendDebugString( "State:next turn wait -> playing");
						return;
					}
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;

                    var turnstart = new ProtocolPushTurnStart(data);

                    GetPlayerFromLane(eLANETYPE.CENTER).userinfo.isNpc = turnstart.centerNpc;
                    GetPlayerFromLane(eLANETYPE.LEFT).userinfo.isNpc = turnstart.leftNpc;
                    GetPlayerFromLane(eLANETYPE.RIGHT).userinfo.isNpc = turnstart.rightNpc;

					G.g_stageTask.m_CurrentTurnInfo.m_IsPushTurnStartReceive = true;
					break;
                // Final result of the battle. A non-zero ErrorCode counts as a loss, sets
                // CRITICAL_ERROR and shows a system message that leads to the lobby. Otherwise
                // mission notifications are forwarded, the result data and win or lose are stored,
                // and m_IsPushGameEndReceive is raised for OnLateUpdateEvent.
                case LANRIVEX.Protocol.ProTag.eID.PushBattleEnd:
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;

					var turnResult = new ProtocolPushBattleEnd( data);
					BattleResultResponse responseData = turnResult.Response;

					if( responseData.ErrorCode != 0)
					{
						m_stageResult = eSTAGERESULT.LOSE;
						m_stageState = eSTAGESTATE.CRITICAL_ERROR;
						TriLogger.LogE( "----- BattleEnd Api Error:" + G.UserInfo.FriendCode);
						G.ShowSystemMessage(String.ConvertString(3), GotoLobby);
						return;
					}

					G.taskScheduler.SendMessage(TaskType.MissionClearTask, MissionClearTask.MessageID_AddClearedMissionIdsForNotification, responseData.Notifications);
					m_result = new ResultData( m_stage.boss_stage_id, responseData.Value, turnResult.win);
					
					if( turnResult.win == true)
					{
						m_stageResult = eSTAGERESULT.WIN;
					}
					else
					{
						m_stageResult = eSTAGERESULT.LOSE;
					}
					m_IsPushGameEndReceive = true;
					
					// After a confirmed training skip the battle UI is torn down here and the boss
					// death scene starts at once.
					if (IsSendTrainingSkip)
					{
						TargetLine.Clenup();
						m_enemies.EndCommandInput();
						m_BattleTipsController.ResetMessages();
						m_uiManager.remove( PnlCutin);
						
						ActiveBossWaitUI(false);
						PlayBossDieDirection();
					}
					break;
                // A revival round starts. Each lane's dead flag is recorded; if the local lane is
                // dead the player gets the revival countdown, otherwise they wait for the others
                // to decide.
                case LANRIVEX.Protocol.ProTag.eID.PushRevivalStart:
					if( m_stageState == eSTAGESTATE.NONE) break;
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					var pushrevivalstart = new ProtocolPushRevivalStart( data);
					G.g_stageTask.m_CurrentTurnInfo.m_IsPushRevivalStartReceive = true;
					G.g_stageTask.m_CurrentTurnInfo.m_CurrentDeadLanes = new Dictionary<eLANETYPE, bool>();
					G.g_stageTask.m_CurrentTurnInfo.m_CurrentDeadLanes.Add( eLANETYPE.CENTER, pushrevivalstart.isCenter);
					G.g_stageTask.m_CurrentTurnInfo.m_CurrentDeadLanes.Add( eLANETYPE.LEFT, pushrevivalstart.isLeft);
					G.g_stageTask.m_CurrentTurnInfo.m_CurrentDeadLanes.Add( eLANETYPE.RIGHT, pushrevivalstart.isRight);
					if( G.g_stageTask.m_CurrentTurnInfo.m_CurrentDeadLanes[m_myLane] == true) {
						m_stageState = eSTAGESTATE.WAITING_FOR_MY_REVIVAL_START;
						
						//敗北判定時にAUTOで次ターンが開始するのを防止するためAUTO解除
						if (m_isAuto)
						{
							BattleFooter.AutoOff();
							m_isAuto = false;
						}
					}
					else {
						m_stageState = eSTAGESTATE.WAITING_FOR_OTHER_REVIVAL_START;
					}
					
					TriLogger.Log( "PushRevivalStart:" + pushrevivalstart);
					TriLogger.Log( "StageState:" + m_stageState);
					break;
                // Own revival answer: the local dead-lane entry ends true only when the server
                // revived and returned ErrorCode 0, in which case the stone count is updated too.
                // The shuffle reload counter is reset to 0 in both cases.
                case LANRIVEX.Protocol.ProTag.eID.ResRevival:
					if( m_stageState == eSTAGESTATE.NONE) break;
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					var responserevival = new ProtocolResponseRevival( data);
					G.g_stageTask.m_CurrentTurnInfo.m_IsResponseRevivalReceive = true;
					G.g_stageTask.m_CurrentTurnInfo.m_CurrentDeadLanes[m_myLane] = false;
					m_CurrentTurnInfo.ShuffleReloadTurn = 0;
					if(responserevival.isRevived && responserevival.Response.ErrorCode == 0)
					{
						G.g_stageTask.m_CurrentTurnInfo.m_CurrentDeadLanes[m_myLane] = true;
						G.UserInfo.UpdateStoneInfoForStackedItemInventory(new UserInfo.StoneInfo(responserevival.Response.Value.Stones));
					}
					
					m_stageState = eSTAGESTATE.WAITING_FOR_MY_REVIVAL_RESPONSE;
					
					TriLogger.Log( "ResponseRevival:" + responserevival);
					break;
				// Another lane's revival decision, stored in the per-lane dictionary created by
				// PushRevivalStart.
				case LANRIVEX.Protocol.ProTag.eID.PushRevival:
					if( m_stageState == eSTAGESTATE.NONE) break;
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					var pushrevival = new ProtocolPushRevival( data);
					G.g_stageTask.m_CurrentTurnInfo.m_CurrentDeadLanes[pushrevival.Lane] = pushrevival.isRevived;
					G.g_stageTask.m_CurrentTurnInfo.m_IsPushRevivalReceive = true;
					
					TriLogger.Log( "PushRevival:" + pushrevival);
					break;
				// During loading (state NONE) this only sends a recover request, marks the first
				// ready as sent and returns. Otherwise it updates each party's HP by lane and
				// refreshes the gauges and status. The received flag moves WAITING_PUSH_FIRSTTURN
				// into play.
				case LANRIVEX.Protocol.ProTag.eID.PushFirstTurnStart:
					if( m_stageState == eSTAGESTATE.NONE) {
						m_pear.Send( new ProtocolSendRecover());	//リトライ用データ
						m_CurrentTurnInfo.m_IsSendFirstReady = true;
						SendDebugString("State:Loading wait -> next turn");
						return;
						}
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					var pushfirst = new ProtocolPushFirstTurnStart( data);
					foreach( PlayerController player in m_players.Values) {
						switch( player.userinfo.lane) {
							case eLANETYPE.CENTER: player.UpdatePartyHp( pushfirst.center); break;
							case eLANETYPE.LEFT:   player.UpdatePartyHp( pushfirst.left); break;
							case eLANETYPE.RIGHT:  player.UpdatePartyHp( pushfirst.right); break;
						}
					}
					
					PlayerHpBuffGauge.UpdatePlayerStatus( m_players);
					BattleHeader.BattleStatus.UpdateBattleStatus( GetPlayersController());
					
					// For the basic master training stage before its finish flag, the stage state
					// is left as it is.
					if (m_stageid == Constants.BASIC_TRAINING_MASTER_STAGE_ID && G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.TRAINING_FINISH) == false)
					{
					}
					else if( m_CurrentTurnInfo.m_IsFirstTurn && m_CurrentTurnInfo.m_IsSendFirstReady == false) {
						m_pear.Send( new ProtocolSendRecover());	//リトライ用データ
						m_stageState = eSTAGESTATE.WAITING_FOR_NEXT_TURN;
						m_CurrentTurnInfo.m_IsSendFirstReady = true;
						SendDebugString("State:Waiting CurrentTurn=1 && SendFirstReady=false -> WaitingNextTurn");
					}

					G.g_stageTask.m_CurrentTurnInfo.m_IsPushFirstTurnStartReceive = true;
					
					TriLogger.Log( "PushFirstTurnStart Receive");
					break;
				// Result of the local player's bet request, passed to the local controller with
				// the target lane.
				case LANRIVEX.Protocol.ProTag.eID.ResReqBet:
					if( m_stageState != eSTAGESTATE.PLAYING) break;
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					var bet = new ProtocolResponseBet( data);
					m_players[m_myLane].ResponseBet( bet.ToLane, bet.success);
					break;
				// A bet made from and to the local lane is the player's own echo and is ignored;
				// other bets update the bet visuals and replace the stored bet table.
				case LANRIVEX.Protocol.ProTag.eID.PushBet:
					if( m_stageState != eSTAGESTATE.PLAYING) break;
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					var pushbet = new ProtocolPushBet( data);
					if( pushbet.From == m_myLane && pushbet.To == m_myLane) {
						TriLogger.Log( "mine bet");
						return;
					}
					CommandInput.ToBet( m_players[pushbet.From].userinfo.uilane, m_players[pushbet.To].userinfo.uilane);
					CommandInput.UpdateBet( pushbet.betInfo.bets);
					m_CurrentTurnInfo.CurrentBets = new Dictionary<eLANETYPE, List<eLANETYPE>>( pushbet.betInfo.bets);
					break;
				// Shows each reserved skill on its player's lane button and stores it per UI lane,
				// replacing any earlier reservation for that lane.
				case LANRIVEX.Protocol.ProTag.eID.PushReserveCommand:
					if( m_stageState != eSTAGESTATE.PLAYING) break;
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					var pushreserve = new ProtocolPushReservedCommands( data);
					foreach( var tmp in pushreserve.commands.characterSkills) {
						PlayerController player = GetPlayerController( tmp.localNpcId);
						TriLogger.Log( "key:" + tmp.localNpcId + "," + player.userinfo.uilane + "," + tmp.skill.masterSkillId);

						PlayerSkill skill = new PlayerSkill( tmp.skill.masterSkillId, tmp.skill.masterItemId, tmp.skill.itemLevel, tmp.skill.evolutionStage, tmp.skill.skillLevel);
						CommandInput.ReserveButton( player.userinfo.uilane, skill);
						if( m_CurrentTurnInfo.ReservedCommands.ContainsKey(player.userinfo.uilane) == false) m_CurrentTurnInfo.ReservedCommands.Add( player.userinfo.uilane, skill);
						else m_CurrentTurnInfo.ReservedCommands[player.userinfo.uilane] = skill;
					}
					break;
				// Marks the buttons of lanes whose commands the server decided.
				case LANRIVEX.Protocol.ProTag.eID.PushDecidedCommand:
					if( m_stageState != eSTAGESTATE.PLAYING) break;
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					var pushdecided = new ProtocolPushDecidedCommands( data);
					foreach( var tmp in pushdecided.commands.characterSkills) {
						PlayerController player = GetPlayerController( tmp.localNpcId);
						TriLogger.Log( "key:" + tmp.localNpcId + "," + player.userinfo.uilane + "," + tmp.skill.masterSkillId);

						CommandInput.DecidedButton( player.userinfo.uilane);
					}
					break;
				// Chat is posted to the stage task as FORM_COMMENT, where HandleMessageEvent drops
				// blocked senders and forwards the rest.
				case LANRIVEX.Protocol.ProTag.eID.PushChat:
					if( m_stageState == eSTAGESTATE.NONE) break;
					var chat = new ProtocolPushChat( data);
					G.taskScheduler.PostMessage( TaskType.StageTask, ( ushort)GameMessageID2.FORM_COMMENT, new ReceiveChatMessageArgument( chat.lane, chat.message, chat.time));
					//バトルチャット.
					break;
				// End of command selection: closes targeting and command input, shows the waiting
				// UI and waits for the next turn; ignored if already waiting.
				case LANRIVEX.Protocol.ProTag.eID.PushCommandSelectingEnd:
					if( m_stageState == eSTAGESTATE.WAITING_FOR_NEXT_TURN) break;
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					m_enemies.EndCommandInput();
					CommandInput.EndCommandInput( null);
					SetWaiting();
					m_stageState = eSTAGESTATE.WAITING_FOR_NEXT_TURN;
					break;
				// During loading a rejoin reply works like a join reply. After a reconnect
				// (WAITING_FOR_REJOIN_REQUEST) it stores the rejoin data for
				// WAITING_FOR_REJOIN_LOAD to apply. Both paths clear the faint flag first.
				case LANRIVEX.Protocol.ProTag.eID.ResRejoinRoom:
					if (m_loadState == eSTAGELOADSTATE.WAITING_RESPONSE_JOIN_ROOM)
					{
						var rejoinroom = new ProtocolResponseRejoinRoom( data);
                        rejoinroom.enemyInfo.faintOccurred = false;

						m_JoinRoomInfo = new JoinRoomInfo( rejoinroom);

						m_loadState = eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE;
					}
					else 
						if (m_stageState == eSTAGESTATE.WAITING_FOR_REJOIN_REQUEST)
					{
                        var rejoinroomInner = new ProtocolResponseRejoinRoom( data);
                        rejoinroomInner.enemyInfo.faintOccurred = false;
						m_RejoinInfo = new RejoinRoomInfo( rejoinroomInner);
						
						m_stageState = eSTAGESTATE.WAITING_FOR_REJOIN_LOAD;
					}

					break;
				// Server ended the room. Ignored once a battle result has arrived; if the room was
				// still being joined, a force-retire request is sent. Then a system message leads
				// to the lobby.
				case LANRIVEX.Protocol.ProTag.eID.PushEnd:
					if (m_IsPushGameEndReceive) break;
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					if(m_loadState == eSTAGELOADSTATE.WAITING_RESPONSE_JOIN_ROOM)
					{
						var apiForceRetire = new ApiForceRetire();
						apiForceRetire.Initialize( ApiErrorConfig.eSCREENID.UNSUPPORTED);
						WebRequestManager.WebRequest( apiForceRetire);
					}
					
					m_stageState = eSTAGESTATE.BATTLE_ENDS;
					
					G.ShowSystemMessage(String.ConvertString(330684), GotoLobby);

					break;
				// Forced end: the unread reward check decides between the reward screen and a
				// force retire.
				case LANRIVEX.Protocol.ProTag.eID.NotifyForceEnd:
					if (m_IsPushGameEndReceive) break;
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					CheckReward();
					break;
				case LANRIVEX.Protocol.ProTag.eID.ResNpcDebugUpdate:
					if (m_IsPushGameEndReceive) break;
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					break;
				// Switches the phase transition from target selection to command selection;
				// UpdateNextTurnInfo resets it to NONE each turn.
				case LANRIVEX.Protocol.ProTag.eID.PushCommandSelectingStart:
					if (m_IsPushGameEndReceive) break;
					if( m_stageState != eSTAGESTATE.PLAYING) break;
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					var pushcommandSelectingStart = new ProtocolPushCommandSelectingStart( data);
					TriLogger.LogW( "push=" + pushcommandSelectingStart.dummy);
					m_CurrentTurnInfo.PhaseTransition = ePHASE_TRANSITION.TARGET_TO_COMMAND;
					break;
				// Locks the target marker of the lane that decided; a lane not in m_players
				// returns without acting.
				case LANRIVEX.Protocol.ProTag.eID.PushTargetDecided:
					if (m_IsPushGameEndReceive) break;
					if( m_stageState != eSTAGESTATE.PLAYING) break;
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					var tergetdecided = new ProtocolPushDecidedTarget( data);
					if( m_players.ContainsKey( tergetdecided.Lane) == false) return;
					m_enemies.FixedTarget( m_players[tergetdecided.Lane].userinfo.uilane, tergetdecided.localNpcId);
					break;
				// Commands decided for the turn. If the server reports a special-position command
				// for the local player before the player has decided, the reservation, current
				// skill, cost and button state are mirrored locally. Each listed skill is then
				// shown: a center-lane NORMAL attack gets the normal attack display, and others
				// get reserved and decided buttons.
				case LANRIVEX.Protocol.ProTag.eID.PushCommand:
					if (m_IsPushGameEndReceive) break;
					if( m_stageState != eSTAGESTATE.PLAYING) break;
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					var commanddecided = new ProtocolPushCommandDecided( data);
					if( (Damage.eSKILL_POSITION)commanddecided.Position != Damage.eSKILL_POSITION.NORMAL && m_CurrentTurnInfo.m_SkillButtonState != eSKILLBUTTONSTATE.DECIDED) {
						m_players[m_myLane].ReservedCommand( commanddecided.localNpcId, (Damage.eSKILL_POSITION)commanddecided.Position);
						m_players[m_myLane].characters[commanddecided.localNpcId].m_NowSkill = m_players[m_myLane].getSkill( commanddecided.localNpcId, (Damage.eSKILL_POSITION)commanddecided.Position);
						BattleFooter.UseCost( m_players[m_myLane].NowCost, m_players[m_myLane].characters[commanddecided.localNpcId].m_NowSkill.skillParam.skill_cost);
						m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.DECIDED;
						CommandInput.ReserveButton( commanddecided.localNpcId, (Damage.eSKILL_POSITION)commanddecided.Position);
						CommandInput.DecidedButton();
					}
					foreach( ProtocolCharacterSkill tmp in commanddecided.commands.characterSkills) {
						PlayerController player = GetPlayerController( tmp.localNpcId);
						TriLogger.Log( "key:" + tmp.localNpcId + "," + player.userinfo.uilane + "," + tmp.skill.masterSkillId);
						if( player.userinfo.uilane == eUILANE.CENTER && (Damage.eSKILL_POSITION)commanddecided.Position == Damage.eSKILL_POSITION.NORMAL) {
							CommandInput.DecidedNormalAttackSkill( new PlayerSkill( tmp.skill.masterSkillId, tmp.skill.masterItemId, tmp.skill.itemLevel, tmp.skill.evolutionStage, tmp.skill.skillLevel));
						}
						else {
							CommandInput.ReserveButton( player.userinfo.uilane, new PlayerSkill( tmp.skill.masterSkillId, tmp.skill.masterItemId, tmp.skill.itemLevel, tmp.skill.evolutionStage, tmp.skill.skillLevel));
							CommandInput.DecidedButton( player.userinfo.uilane);
						}
						player.characters[tmp.localNpcId].m_NowSkill = new PlayerSkill( tmp.skill.masterSkillId, tmp.skill.masterItemId, tmp.skill.itemLevel, tmp.skill.evolutionStage, tmp.skill.skillLevel);
					}
					// Rebuilt every time; StartCutin iterates these keys and compares their count
					// with 3. Add throws if a localNpcId is listed twice.
					m_CurrentTurnInfo.DecidedCommands = new Dictionary<byte, Protocol.ProtocolSkill>();
					foreach( var tmp in commanddecided.commands.characterSkills) {
						m_CurrentTurnInfo.DecidedCommands.Add( tmp.localNpcId, tmp.skill);
					}
					// Moves the phase on from command selection to the cutin.
					m_CurrentTurnInfo.PhaseTransition = ePHASE_TRANSITION.COMMAND_TO_CUTIN;
					break;
				// Closes the skill panel of the lane that shuffled.
				case LANRIVEX.Protocol.ProTag.eID.PushShuffle:
					if (m_IsPushGameEndReceive) break;
					if( m_stageState != eSTAGESTATE.PLAYING) break;
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					var shuffle = new ProtocolPushShuffle(data);
					CommandInput.CloseSkill( GetPlayerFromLane((eLANETYPE)shuffle.lane).userinfo.uilane);
					break;
            }
		}
		/// <summary>
		/// Forwards the cleared mission ids as ushort values to the mission-clear task; returns
		/// silently if the user info, the notifications or the id list is null.
		/// </summary>
		private void AddMissionClearedIds(Notifications notifications)
		{
			if (G.UserInfo == null ) {
				return;
			}
			if (notifications == null) {
				return;
			}
			if (notifications.ClearedMasterMissionIds == null) {
				return;
			}
			var clearedMissionIds = new List<ushort>(notifications.ClearedMasterMissionIds.Count);
			foreach(var id in notifications.ClearedMasterMissionIds) {
				clearedMissionIds.Add((ushort)id);
			}
			G.taskScheduler.SendMessage(TaskType.MissionClearTask, MissionClearTask.MessageID_AddClearedMissionIds, clearedMissionIds);
		}

		/// <summary>
		/// 未受取の報酬があるか調べる
		/// </summary>
		private void CheckReward()
		{
			// Asks the server for unread battle results; both callbacks end the stage, one through
			// the unread reward screen and one through a force retire.
			var apiBattleResultUnreadList = new ApiBattleResultUnreadList();
			apiBattleResultUnreadList.Initialize( ApiErrorConfig.eSCREENID.BOSS_BOSSBATTLE, OnCompleteBattleResultUnreadList, OnErrorBattleResultUnreadList);
			
			WebRequestManager.WebRequest( apiBattleResultUnreadList);
		}
		
		/// <summary>
		/// An unread stage result present means the battle ended elsewhere: after the message the
		/// unread reward screen is loaded. With no unread result the stage is force-retired and
		/// returns to the lobby.
		/// </summary>
		private void OnCompleteBattleResultUnreadList(ApiBase data)
		{
			var response = (ApiBattleResultUnreadList)data;
			
			//未受取の報酬が有ったとき
			if(response.ApiResponse.Value.ResponseCacheNullable != null && response.ApiResponse.Value.ResponseCacheNullable.UnreadStageResult != null)
			{
				m_stageState = eSTAGESTATE.BATTLE_ENDS;

				G.ShowSystemMessage(String.ConvertString(330684),
									() => {
										
										GotoUnreadRewardAndLobby( response.ApiResponse.Value.ResponseCacheNullable.UnreadStageResult);
									}
				);
			}
			//未受け取りの報酬が無い時
			else {
				SendForceRetire(eSTAGESTATE.BATTLE_ENDS,330684,GotoLobby);
			}
		}
		
		/// <summary>
		/// A failed lookup is handled like having no unread result.
		/// </summary>
		private void OnErrorBattleResultUnreadList(ApiBase data, ApiErrorConfig.eACTION reaction)
		{
			SendForceRetire(eSTAGESTATE.BATTLE_ENDS,330684,GotoLobby);
		}
		
		/// <summary>
		/// Sends a force-retire request with no callbacks, sets the given stage state and shows the
		/// system message with id strid, running msgAction when it closes.
		/// </summary>
		private void SendForceRetire(eSTAGESTATE state, uint strid, Action msgAction)
		{
			var apiForceRetire = new ApiForceRetire();
			apiForceRetire.Initialize( ApiErrorConfig.eSCREENID.UNSUPPORTED);
			WebRequestManager.WebRequest( apiForceRetire);
			
			m_stageState = state;
			
			G.ShowSystemMessage(String.ConvertString(strid), msgAction);
			
		}
		
		/// <summary>
		/// Returns false on every call; the shown end handling runs on m_IsPushGameEndReceive, set
		/// by PushBattleEnd.
		/// </summary>
		protected override bool JudgeGameEnd() {
			return false;
		}

		/// <summary>
		/// Switches to the between-turns look: header closed, status panel and local HP gauges
		/// hidden, boss-wait panel shown.
		/// </summary>
		protected override void SetWaiting() {
			BattleHeader.PlayTween( BattleHeaderComponent.eAnimationType.CLOSE, null);
			m_uiManager.setActive( m_uiids[eUIID.BATTLESTATUS], false);
			PlayerHpBuffGauge.SetActive( GetMyPlayerController().characters.Keys.ToList(), false);
			ActiveBossWaitUI( true);
		}
		
		/// <summary>
		/// Starts play once loading completes. A first turn that has not sent its ready plays the
		/// full spawn scene, which ends in StartPlayingSpawnLater through OnEndDirection.
		/// Otherwise, as on a resume, the same enemy, player and target updates as the wipe-close
		/// step are applied at once before fading in.
		/// </summary>
		protected override void StartPlaying() {
			if (m_stage.stage_type != eSTAGETYPE.TRAINING)
				G.taskScheduler.SendMessage( TaskType.ChatTask, ( ushort)ChatMessageID2.ON_CHATRAID, true);

			if( G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn && G.g_stageTask.m_CurrentTurnInfo.m_IsSendFirstReady == false) {
				m_stageState = eSTAGESTATE.NONE;
				G.dataloadManager.StartCoroutine( BossSpawnDirection( OnEndDirection));
			}
			else {
				ForceUpdateEnemyStatus( m_JoinRoomInfo.m_EnemyInfo);
				InitializePlayerParameter();
				UpdateNextTurnReady();
				foreach( KeyValuePair<eLANETYPE, byte> target in m_JoinRoomInfo.m_Targets) {
					if (m_players.ContainsKey(target.Key) == false) continue;
					m_players[target.Key].m_target = target.Value;
				}
				CameraChange( eCAMERAINDEX.DEFAULT);
				LoadTaskManager.FadeIn( null);
				StartPlayingSpawnLater();
			}
		}
		
		/// <summary>
		/// Sends the first-ready request once and waits for PushFirstTurnStart when still on the
		/// first turn; otherwise shows the waiting UI and waits for the next turn push. A
		/// PushFirstTurnStart received during loading already set m_IsSendFirstReady, which leads
		/// here to the waiting branch.
		/// </summary>
		private void StartPlayingSpawnLater()
		{
			if( G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn && G.g_stageTask.m_CurrentTurnInfo.m_IsSendFirstReady == false) {
				m_pear.Send( new ProtocolSendFirstReady());
				G.g_stageTask.m_CurrentTurnInfo.m_IsSendFirstReady = true;
				m_stageState = eSTAGESTATE.WAITING_PUSH_FIRSTTURN;
				ActiveBossWaitUI(true);
				SendDebugString( "State:WaitingPushFirstTurn");
			}
			else {
				SetWaiting();
				m_stageState = eSTAGESTATE.WAITING_FOR_NEXT_TURN;
				SendDebugString( "State:WaitinfForNextTurn");
			}
		}
		
		/// <summary>
		/// Copies the pushed next-turn data into the current turn info and resets the per-turn
		/// flags, bets, commands and guard characters. Camera group change is true only when the
		/// new tier's camera id is non-zero and differs from the old one: 3→5 gives true, 3→3 and
		/// 3→0 give false. Faint recovery is true when the boss is fainted now and the next enemy
		/// info is not.
		/// </summary>
		public override void UpdateNextTurnInfo() {
			
			ushort tmp = G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.tier_camera_id;
			
			// Seeds the turn's random generator with the current millisecond, a value from 0 to
			// 999.
			G.g_stageTask.m_CurrentTurnInfo.m_Random = new MersenneTwister(DateTime.Now.Millisecond);
			G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn = m_NextTurnInfo.m_NextTurn;
			if( G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID != m_NextTurnInfo.m_NextTierID) {
				G.g_stageTask.m_CurrentTurnInfo.m_IsTierChange = true;
			}
			else {
				G.g_stageTask.m_CurrentTurnInfo.m_IsTierChange = false;
			}
			G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID = m_NextTurnInfo.m_NextTierID;
			G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable = new Tier( m_tierTableParamHolder, G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID);
			
			ushort next = G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.tier_camera_id;
			
			G.g_stageTask.m_CurrentTurnInfo.m_IsCameraGroupChange = next != 0 && next != tmp;
			G.g_stageTask.m_CurrentTurnInfo.m_CurrentBossLane = m_NextTurnInfo.m_EnemyInfo.m_lane;
			G.g_stageTask.m_CurrentTurnInfo.m_CurrentChargeTurn = m_NextTurnInfo.m_ChargeTurn;
			G.g_stageTask.m_CurrentTurnInfo.m_CurrentSkillCost = m_NextTurnInfo.m_NextSkillCost;
			// Takes the faint flag pushed with the ended turn before it is cleared a few lines
			// below; swapping these steps would always store false.
			G.g_stageTask.m_CurrentTurnInfo.m_IsFaintField = G.g_stageTask.m_CurrentTurnInfo.m_IsFaintOccurred;
			G.g_stageTask.m_CurrentTurnInfo.m_IsFaintRecover = m_units[m_mainTarget].IsFaint() == true && m_NextTurnInfo.m_EnemyInfo.m_isFaint == false;
			
			G.g_stageTask.m_CurrentTurnInfo.CurrentPlayerDamageNums = new Dictionary<byte, int>();
			
			//[Next]turn中.
			G.g_stageTask.m_CurrentTurnInfo.m_FaintScene = 0;
			G.g_stageTask.m_CurrentTurnInfo.m_IsFaintOccurred = false;
			G.g_stageTask.m_CurrentTurnInfo.m_IsFaintChanceAfterUserAttack = false;
			G.g_stageTask.m_CurrentTurnInfo.m_IsFaintChanceAfterEnemyDot = false;
			
			//Read turn.
			G.g_stageTask.m_CurrentTurnInfo.m_IsPushNextTurnReceive = false;
			G.g_stageTask.m_CurrentTurnInfo.m_IsPushRevivalStartReceive = false;
			G.g_stageTask.m_CurrentTurnInfo.m_IsResponseRevivalReceive = false;
			G.g_stageTask.m_CurrentTurnInfo.m_IsPushRevivalReceive = false;
			G.g_stageTask.m_CurrentTurnInfo.m_IsPushTurnEndReceive = false;
			G.g_stageTask.m_CurrentTurnInfo.m_IsPushTurnStartReceive = false;
			G.g_stageTask.m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.NONE;
			G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.NONE;
			G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn = false;
			
			G.g_stageTask.m_CurrentTurnInfo.PhaseTransition = ePHASE_TRANSITION.NONE;

			G.g_stageTask.m_CurrentTurnInfo.DecidedCommands = new Dictionary<byte, ProtocolSkill>();

			// Counts down one per turn and stops at 0; the 3 set by OnPushShuffle reaches 0 after
			// three turn updates.
			if( G.g_stageTask.m_CurrentTurnInfo.ShuffleReloadTurn > 0)
				G.g_stageTask.m_CurrentTurnInfo.ShuffleReloadTurn--;

			// ベットの結果リセット.
			G.g_stageTask.m_CurrentTurnInfo.CurrentBets = new Dictionary<eLANETYPE, List<eLANETYPE>>();

			// サーバー側から新しい値を取得してチャージチームを選出
			G.g_stageTask.m_CurrentTurnInfo.GuardCharacters = new GuardCharacter();
			// Built after m_CurrentBossLane was updated above, so the charge lanes follow the new
			// boss direction.
			m_CurrentTurnInfo.GuardCharacters.UpdateTurnInfo(m_CurrentTurnInfo.IsExecChargeSkill, m_CurrentTurnInfo.m_CurrentBossLane);
			// 強制的に指示受付にする.
			m_CurrentTurnInfo.ReservedCommands = new Dictionary<eUILANE, PlayerSkill>();
			// Enemy reservations from the previous turn are dropped as well.
			m_CurrentTurnInfo.EnemyReservedCommands = new Dictionary<eUILANE, PlayerSkill>();

			// Each player's target, cost and NPC flag come from the next-turn user info for its
			// lane; a changed user name also updates the name plate. Every lane in m_players must
			// be present in m_NextUserInfos.
			foreach (PlayerController controller in m_players.Values)
			{
				controller.setTarget( m_NextTurnInfo.m_NextUserInfos[controller.userinfo.lane].Target);
				if (m_NextTurnInfo.m_NextUserInfos[controller.userinfo.lane].UserName != controller.userinfo.username)
				{
					controller.userinfo.username = m_NextTurnInfo.m_NextUserInfos[controller.userinfo.lane].UserName;
					m_pnameobjs[controller.userinfo.lane].SetUserName(controller.userinfo.username);
				}
				controller.NowCost = m_NextTurnInfo.m_NextUserInfos[controller.userinfo.lane].Cost;
				controller.userinfo.isNpc = m_NextTurnInfo.m_NextUserInfos[controller.userinfo.lane].IsNpc;
			}

			// リージョンが復活する事はないので殺すだけ.
			foreach (UnitModel enemy in m_enemyGroupList)
			{
				// Enemies missing from both the parts and the zakos of the next turn are killed.
				if (m_NextTurnInfo.m_EnemyInfo.m_parts.ContainsKey(enemy.LocalNpcID) == true ||
					m_NextTurnInfo.m_EnemyInfo.m_zakos.ContainsKey(enemy.LocalNpcID) == true)
				{
					continue;
				}
				enemy.Dying();
			}

			// A zako id not yet in m_units is spawned with the pushed stats and queued in
			// m_SummonMonster. A known zako gets its stats updated; if it is also listed in
			// SummonMonsters a fresh unit is spawned and queued in ExistSummonMonster, otherwise a
			// changed position re-places it.
			foreach (ZakoInfo zako in m_NextTurnInfo.m_EnemyInfo.m_zakos.Values)
			{
				if ( m_units.ContainsKey(zako.m_id) == false)
				{
					TriLogger.LogW("add zakos:" + zako.m_id + "," + zako.m_position);
					UnitModel changeZako = SpawnMonster(eLANETYPE.BOSS, zako.m_id);
					changeZako.TargetPos = zako.m_position;
					changeZako.Param.Hp = zako.m_hp;
					changeZako.Param.Attributes.max_hp = zako.m_maxhp;
					changeZako.Param.NowWeakStat = zako.m_weaknessStat;
					changeZako.CheckBuff(zako.m_buffs);
					changeZako.CheckDeBuff(zako.m_debuffs);
					changeZako.CheckBarrier(zako.hpBarrier.current,zako.hpBarrier.max);
					m_SummonMonster.Enqueue( changeZako);
					continue;
				}

				UnitModel enemy = m_units[zako.m_id];
				// An id stored with a null unit is skipped.
				if (enemy == null) continue;

				enemy.Param.Hp = zako.m_hp;
				enemy.Param.Attributes.max_hp = zako.m_maxhp;
				enemy.Param.NowWeakStat = zako.m_weaknessStat;
				enemy.CheckBuff(zako.m_buffs);
				enemy.CheckDeBuff(zako.m_debuffs);
				enemy.CheckBarrier(zako.hpBarrier.current,zako.hpBarrier.max);
				if( m_NextTurnInfo.SummonMonsters.Exists( (enemy_) => { return enemy_ == zako.m_id;}))
				{
					TriLogger.LogW("add exist zakos:" + zako.m_id + "," + zako.m_position);
					UnitModel changeZako = SpawnMonsterForExistSummon(eLANETYPE.BOSS, zako.m_id);
					changeZako.TargetPos = zako.m_position;
					changeZako.Param.Hp = zako.m_hp;
					changeZako.Param.Attributes.max_hp = zako.m_maxhp;
					changeZako.Param.NowWeakStat = zako.m_weaknessStat;
					changeZako.CheckBuff(zako.m_buffs);
					changeZako.CheckDeBuff(zako.m_debuffs);
					changeZako.CheckBarrier(zako.hpBarrier.current,zako.hpBarrier.max);
					ExistSummonMonster.Enqueue( changeZako);
				} else if (enemy.TargetPos != zako.m_position) {
					enemy.TargetPos = zako.m_position;
					SetLesserIntervalPos( enemy);
					enemy.UnitObject.transform.localRotation = Quaternion.Euler( new Vector3(0.0f, 0.0f, 0.0f));
				}
			}
		}
		
		/// <summary>
		/// Resets units to idle for the new turn. Every unit gets its mask; living units continue:
		/// the boss (id 100) takes the tier's idle animation, units in guard pose leave it, and
		/// others fight, with units whose LocalNpcID is below 10 using the tired idle at 20% HP or
		/// less, e.g. 200 of 1000 HP.
		/// </summary>
		public override void UpdateNextTurnReady() {
			//状態を待機状態に戻す.
			foreach (UnitModel unit in m_units.Values)
			{
				ViewLoadUtils.ChangeMask( unit.UnitObject, unit.CheckMask(true));
				if (unit.IsDead())
				{
					continue;
				}

				if (unit.LocalNpcID == 100) 
				{
					unit.SetIdleMotion( (eUNITMOTION)G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.idle_animation_id);
				}
				if ( unit.IsGuardPose()) 
				{
					unit.GuardOut();
				}
				else 
				{
					if (unit.LocalNpcID < 10 && unit.Param.LeftHpRatio() <= 0.2f)
					{
						unit.SetIdleMotion( eUNITMOTION.TIRED);
					}
					unit.Fighting();
				}

			}


			// Charge markers are drawn after the idle reset above.
			if( G.g_stageTask.m_CurrentTurnInfo.m_IsCharging) {
				//ゲージは状態を待機状態に戻したあとじゃないとダメ.
				if( G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_id != 0 &&
                    m_units.ContainsKey(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_region_id) &&
                    G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_region_hide == 0) {
					// The gaze marker shows only when the tier has a charge skill, its region unit
					// exists and charge_skill_region_hide is 0; otherwise it is hidden.
					m_enemies.SetGazeMarkerTarget( m_units[G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_region_id]);
					m_enemies.SetActiveGazeMarker( true);
				}
				else {
					m_enemies.SetActiveGazeMarker( false);
				}

				Skill skill = new Skill( G.g_stageTask.m_CurrentTurnInfo.m_ChargingSkill);
				// A raid-wide charge skill marks the boss lane; any other target type marks each
				// charge lane picked by GuardCharacters. Reads only the skill's first effect_param
				// entry.
				if( skill.effect_param[0].target_type == eTARGETTYPE.ENEMY_RAID) {
					G.g_stageTask.ShowGazeLane( eLANETYPE.BOSS);
				}
				else {
					foreach( eLANETYPE lane in G.g_stageTask.m_CurrentTurnInfo.GuardCharacters.chargeLanes) {
						G.g_stageTask.ShowGazeLane( lane);
					}
				}
			}
		}
		
		/// <summary>
		/// Applies pushed HP, max HP, weak state, buffs, debuffs and barrier to each enemy part. A
		/// part reaching 0 HP while alive is killed, spare regions break, and its drop count is
		/// added to the stage total. m_units must contain every part id; the null check only skips
		/// ids stored with a null unit.
		/// </summary>
		void ForceUpdateEnemyHpBuff( EnemyInfo enemies) {

			foreach( PartsInfo zakos in enemies.m_parts.Values) {

				UnitModel enemy = m_units[zakos.m_id];
				if (enemy == null)
					continue;
				
				TriLogger.Log( "now: " + enemy.Param.Hp + "," + enemy.Param.Attributes.max_hp + "," + enemy.Param.NowWeakStat);
				
				if( zakos.m_hp <= 0 && enemy.IsDead() == false) {
					enemy.Dying();
					if (enemy.Param.NpcType == eNPCTYPE.REGION_SPARE)
					{
						enemy.RegionBreak(false);
					}
					if (enemy.Param.DropNum > 0)
					{
						// With DropNum 2 and a total of 3, the controller and header get 5;
						// DropNum is then zeroed so the same break is not counted twice.
						G.g_stageTask.m_dropNum += enemy.Param.DropNum;
						G.g_stageTask.m_regionBreakDropController.UpdateDropNum(G.g_stageTask.m_dropNum);
						G.g_stageTask.BattleHeader.UpdateDropNum(G.g_stageTask.m_dropNum);
						enemy.Param.DropNum = 0;
					}
				}
				else {
					enemy.Param.Hp = zakos.m_hp;
				}
				enemy.Param.Attributes.max_hp = zakos.m_maxhp;
				enemy.Param.NowWeakStat = zakos.m_weaknessStat;

				TriLogger.Log( "now: " + enemy.Param.Hp + "," + enemy.Param.Attributes.max_hp + "," + enemy.Param.NowWeakStat);

				enemy.CheckBuff(zakos.m_buffs);
				enemy.CheckDeBuff(zakos.m_debuffs);
				enemy.CheckBarrier(zakos.hpBarrier.current,zakos.hpBarrier.max);
			}
		}
		
		/// <summary>
		/// Applies boss-wide state while the boss is alive: faint turns, tiredness and gauge, lane
		/// and facing for all enemies, the faint effect and background, faint recovery, HP and
		/// barrier gauges, and the tier change.
		/// </summary>
		void ForceUpdateEnemyState( EnemyInfo enemies) {

			if( m_units[m_mainTarget].IsDead() == false) {
				m_units[m_mainTarget].Param.NowFaintTurn = enemies.m_faintRemainingTurn;
				m_units[m_mainTarget].Param.NowTiredness = enemies.m_tiredness;
				TriLogger.Log( "faint:" + m_units[m_mainTarget].Param.NowFaintTurn);
				TriLogger.Log( "tired:" + m_units[m_mainTarget].Param.NowTiredness);

				G.g_stageTask.m_enemies.InstantUpdateBossTired( m_units[m_mainTarget].Param.LeftTiredRatio());
				
				foreach (UnitModel enemy in m_enemyUnits) enemy.Lane = enemies.m_lane;
				m_objs[eGOBJID.BOSS_ROOT].transform.eulerAngles = getEnemyIdleAngles( enemies.m_lane);
				
				if( enemies.m_isFaint) {
					// The faint effect and faint scene are added only once per faint, keyed by the
					// main target.
					if( !m_faintEffectID.ContainsKey(m_mainTarget)) {
						m_faintEffectID.Add( m_mainTarget, m_effectManager.AddEffect( new EffectArgs( (ushort)4145, m_units[m_mainTarget], Vector3.zero, EffectScale.quad_4x)));
						m_enemies.PlayFaintDirection();
					}
					m_fieldModel.SetTargetColor( LANRIVEX.Fields.eBGCOLOR.FAINT);
				}
				// The boss is fainted locally but the server reports it recovered: fights again,
				// the faint effect is removed and the effect map cleared, and the tired gauge
				// restarts.
				if( m_units[m_mainTarget].IsFaint() == true && enemies.m_isFaint == false) {
					TriLogger.Log( "faint recover!!!!!");
					m_units[m_mainTarget].Fighting();
					if( m_faintEffectID.ContainsKey(m_mainTarget) == true)
					{
						m_effectManager.RemoveEffect( m_faintEffectID[m_mainTarget]);
					}
					G.g_stageTask.m_faintEffectID.Clear();
					G.g_stageTask.m_enemies.FaintRecover( m_units[m_mainTarget].Param.LeftTiredRatio());
				}
				m_enemies.UpdateHp( m_mainTarget, m_units[m_mainTarget].Param.LeftHpRatio(), false, false, false);
				m_enemies.UpdateBarrier( m_mainTarget, m_units[m_mainTarget].Param.HpBarrier.LeftBarrierRatio(), m_units[m_mainTarget].Param.HpBarrier.LeftBarrierRatio(), false, false);
				m_units[m_mainTarget].TierChange();
			}
		}
		
		/// <summary>
		/// Enemy HP and buffs are applied before boss state, so the gauges updated in
		/// ForceUpdateEnemyState show the new HP.
		/// </summary>
		void ForceUpdateEnemyStatus( EnemyInfo enemies) {
			TriLogger.Log( "ForceUpdate Enemy");
			ForceUpdateEnemyHpBuff( enemies);
			ForceUpdateEnemyState( enemies);
		}
		
		/// <summary>
		/// Applies pushed party data per lane and character. Max HP is synced first. A character at
		/// 0 HP or less that is alive is killed, a dead one with HP above 0 is revived with its HP
		/// and max HP, and otherwise HP is copied. Buffs, debuffs and barrier follow. Every pushed
		/// lane and character id must exist locally.
		/// </summary>
		void ForceUpdatePlayerHpBuff() {
			TriLogger.Log( "ForceUpdate Player:Hp/Buff");
			foreach( var players in m_NextTurnInfo.m_PartyInfo.m_party) {
				foreach( CharacterInfo character in players.Value) {
					TriLogger.Log( "now maxhp:" + m_players[players.Key].characters[character.m_id].Param.Attributes.max_hp);
					
					if( m_players[players.Key].characters[character.m_id].Param.Attributes.max_hp != character.m_maxhp) {
						m_players[players.Key].characters[character.m_id].Param.Attributes.max_hp = character.m_maxhp;
					}
					
					TriLogger.Log( "after maxhp:" + m_players[players.Key].characters[character.m_id].Param.Attributes.max_hp);
					TriLogger.Log( "now hp: " + m_players[players.Key].characters[character.m_id].Param.Hp);
					
					if( character.m_hp <= 0 && m_players[players.Key].characters[character.m_id].IsDead() == false) {
						m_players[players.Key].characters[character.m_id].Dying();
					}
					else if( m_players[players.Key].characters[character.m_id].IsDead() && character.m_hp > 0) {
						m_players[players.Key].characters[character.m_id].Rebirth( character.m_hp, character.m_maxhp);
					}
					else {
						m_players[players.Key].characters[character.m_id].Param.Hp = character.m_hp;
					}
					TriLogger.Log( "after hp: " + m_players[players.Key].characters[character.m_id].Param.Hp);
					m_players[players.Key].characters[character.m_id].CheckBuff(character.m_buffs);
					m_players[players.Key].characters[character.m_id].CheckDeBuff(character.m_debuffs);
					m_players[players.Key].characters[character.m_id].CheckBarrier(character.hpBarrier.current,character.hpBarrier.max);
				}
			}
		}
		
		/// <summary>
		/// Replaces the local player's skills with the next-turn commands, then refreshes the
		/// command buttons, HP gauges and status.
		/// </summary>
		void ForceUpdatePlayerState() {
			TriLogger.Log( "ForceUpdate Player:State");
			m_players[m_myLane].setSkills( m_NextTurnInfo.m_NextCommandInfo);
			
			//３つのUIを置き換えます.
			CommandInput.UpdateButton(m_players[m_myLane]);

			PlayerHpBuffGauge.UpdatePlayerStatus( m_players);
			BattleHeader.BattleStatus.UpdateBattleStatus( GetPlayersController());
		}
		
		/// <summary>
		/// State half of the turn update: boss state, then the local player's skills and UI.
		/// </summary>
		public override void ForceUpdateNextTurnParameter() {
			ForceUpdateEnemyState(m_NextTurnInfo.m_EnemyInfo );
			ForceUpdatePlayerState();
		}
		
		/// <summary>
		/// HP half of the turn update: enemy parts, then all parties.
		/// </summary>
		public override void ForceUpdateHpBuff() {
			ForceUpdateEnemyHpBuff( m_NextTurnInfo.m_EnemyInfo);
			ForceUpdatePlayerHpBuff();
		}
		
		/// <summary>
		/// Kills any character whose HP is already 0 or less, then refreshes the gauges and status.
		/// </summary>
		void InitializePlayerParameter() {
			TriLogger.Log( "InitializePlayerParameter");
			foreach( PlayerController player in m_players.Values) {
				foreach( PlayerModel character in player.characters.Values) {
					if( character.Param.Hp <= 0) {
						character.Dying();
					}
				}
			}
			PlayerHpBuffGauge.UpdatePlayerStatus( m_players);
			BattleHeader.BattleStatus.UpdateBattleStatus( GetPlayersController());
		}

		/// <summary>
		/// Every protocol received by m_pear goes to DelivaryProtocol; also starts the stage's boss
		/// BGM.
		/// </summary>
		protected override void OnAddEvent() {
			m_pear.OnRecvProtocol = DelivaryProtocol;

			G.audioManager.PlayBGM( m_stage.boss_bgm, 1.0f);
		}

		/// <summary>
		/// Stage starts waiting for load and the load machine starts at data loading.
		/// </summary>
		protected override void OnInitializeEvent() {
			m_stageState = eSTAGESTATE.WAITING_FOR_LOAD;
			m_loadState = eSTAGELOADSTATE.WAITING_LOAD_DATA;
		}

		/// <summary>
		/// Accepts revival: sends the request for the current turn, plays the dialog's closing
		/// tween and waits for ResRevival.
		/// </summary>
		void OnPushRevivalYes() {
			var responsewrapper = new ProtocolRequestRevival();
			responsewrapper.turn = (ushort)G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn;
			responsewrapper.isRevived = true;
			m_pear.Send( responsewrapper);
			m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("tween1").GetComponent<Art_UIPlayTweens>().Play();
			m_stageState = eSTAGESTATE.WAITING_FOR_MY_REVIVAL_REQUEST;
		}

		/// <summary>
		/// Declines revival. The state change keeps the countdown from declining a second time; the
		/// tween only plays when a dialog was opened.
		/// </summary>
		void OnPushRevivalNo() {
			var responsewrapper = new ProtocolRequestRevival();
			responsewrapper.turn = (ushort)G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn;
			responsewrapper.isRevived = false;
			m_pear.Send( responsewrapper);
			if (m_ui_continue != 0) m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("tween1").GetComponent<Art_UIPlayTweens>().Play();
			m_stageState = eSTAGESTATE.WAITING_FOR_MY_REVIVAL_REQUEST;
		}

		/// <summary>
		/// A win marks the boss dead and goes to the result at once. A loss shows the lose result
		/// and sets LOSE, which OnLateDirection holds until m_isPushEnd is set.
		/// </summary>
		protected override void GotoResult() {
			
			if (m_stageResult == eSTAGERESULT.WIN)
			{
				m_units[m_mainTarget].State = eUNITSTATE.DEAD;
				m_directionState = eDIRECTIONSTATE.NONE;
				m_stageState = eSTAGESTATE.WAITING_FOR_RESULT;
			}
			else
			{
				m_fieldModel.ResetColor();
				ShowLoseResult();
				m_stageState = eSTAGESTATE.NONE;
				m_directionState = eDIRECTIONSTATE.LOSE;
			}
		}

		
		/// <summary>
		/// Ticks the connection and chat, then polls the stage state; each case waits for flags set
		/// by DelivaryProtocol or by the UI.
		/// </summary>
		protected override void OnLateUpdateEvent() {

			if( m_pear.IsConnected) {
				m_pear.tick();
			}
			if (m_raidBattleChat != null)
			{
				m_raidBattleChat.LateUpdate();
			}
			switch( m_stageState) {
				// The first turn started: shows the battle UI, hides the wait panel and starts a
				// new phase controller.
				case eSTAGESTATE.WAITING_PUSH_FIRSTTURN:
					if( G.g_stageTask.m_CurrentTurnInfo.m_IsPushFirstTurnStartReceive) {
						
						SendDebugString( "State:Playing FirstTurn!!");
						
						m_uiManager.setActive( m_uiids[eUIID.BATTLESTATUS], true);
						PlayerHpBuffGauge.SetActive( GetMyPlayerController().characters.Keys.ToList(), true);

						ActiveBossWaitUI( false);

						m_battle = new PhaseController( ePHASETYPE.BOSS);
						m_battle.Start();
						
						m_stageState = eSTAGESTATE.PLAYING;
					}
					break;
				// A battle result takes priority: after the message GotoResult runs, and the state
				// changes so this branch fires only once.
				case eSTAGESTATE.WAITING_FOR_NEXT_TURN:
					if( m_IsPushGameEndReceive)
					{
						ActiveBossWaitUI( false);
						G.ShowSystemMessage(String.ConvertString(330686),
							() => {
								GotoResult();
							}
							);
						
						m_stageState = eSTAGESTATE.WAITING_FOR_REJOIN_WAIT_FOR_RESULT_DIALOG;
						return;
					}
					
					//プレイヤーのどこかのレーンに敗北(復活待ち)が居てセーフティスキルが死者を生き返せるスキルの場合
					//セーフティのスキルを発動させるためPhaseControllerを作らないといけない
					if (m_battle == null && m_CurrentTurnInfo.m_IsPushTurnEndReceive == true)
					{
						m_uiManager.setActive( m_uiids[eUIID.BATTLESTATUS], true);
						m_enemies.SetActiveHp(true);
						
						
						// Skip is called with RaidRebirth before Start; the state stays
						// WAITING_FOR_NEXT_TURN, so the branches below keep polling.
						m_battle = new PhaseController( ePHASETYPE.BOSS);
						m_battle.Skip(typeof(RaidRebirth));
						m_battle.Start();
					}
					
					// With no phase controller (for example after a reconnect) and the next turn
					// pushed, every lesser enemy is removed so UpdateNextTurnInfo can respawn them
					// from the server data. A new controller starts after Skip with
					// RaidUpdateNextTurnInfo, and the game returns to PLAYING.
					if( m_battle == null && G.g_stageTask.m_CurrentTurnInfo.m_IsPushNextTurnReceive) {
						SendDebugString("State:Playing NextTurn" + G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn + " Start!!");

						//サーバー側で生成したゾンビをクライアント側でも生成する
						List<UnitModel> summon = new List<UnitModel>();
						foreach (UnitModel enemy in m_enemyGroupList)
						{
							if (enemy.Param.NpcType != eNPCTYPE.LESSER)
							{
								continue;
							}
							m_enemies.RemoveSummonZako( enemy);
							enemy.Delete();
							summon.Add(enemy);
						}
						// Removal happens in a second loop because m_enemyGroupList cannot be
						// modified while it is being enumerated.
						foreach (UnitModel enemy in summon)
						{
							m_enemyUnits.Remove(enemy);
							m_enemyGroupList.Remove(enemy);
							m_units.Remove(enemy.LocalNpcID);
						}

						m_uiManager.setActive( m_uiids[eUIID.BATTLESTATUS], true);
						PlayerHpBuffGauge.SetActive( GetMyPlayerController().characters.Keys.ToList(), true);

						ActiveBossWaitUI( false);

						m_battle = new PhaseController( ePHASETYPE.BOSS);

						m_battle.Skip(typeof(RaidUpdateNextTurnInfo));
						m_battle.Start();

						m_stageState = eSTAGESTATE.PLAYING;

						// The header gets m_CurrentTurn minus 1 as a byte, e.g. turn 5 shows 4.
						BattleHeader.UpdateNowTurn( (byte)(m_CurrentTurnInfo.m_CurrentTurn - 1));
						BattleHeader.PlayTween( BattleHeaderComponent.eAnimationType.OPEN, null);

						m_enemies.EndCommandInput();
						CommandInput.EndCommandInput( null);
					}
					else 
						if (m_battle != null && G.g_stageTask.m_CurrentTurnInfo.m_IsPushNextTurnReceive
						&& m_battle.IsFinished(typeof(RaidWaitSyncAllPlayer)))
					{
						//サーバー側で生成したゾンビをクライアント側でも生成する
						List<UnitModel> summon = new List<UnitModel>();
						// An existing controller that finished RaidWaitSyncAllPlayer gets the same
						// lesser-enemy cleanup and UI reset, and continues without a new
						// controller.
						foreach (UnitModel enemy in m_enemyGroupList)
						{
							if (enemy.Param.NpcType != eNPCTYPE.LESSER)
							{
								continue;
							}
							m_enemies.RemoveSummonZako( enemy);
							enemy.Delete();
							summon.Add(enemy);
						}
						foreach (UnitModel enemy in summon)
						{
							m_enemyUnits.Remove(enemy);
							m_enemyGroupList.Remove(enemy);
							m_units.Remove(enemy.LocalNpcID);
						}
						
						PlayerHpBuffGauge.SetActive( GetMyPlayerController().characters.Keys.ToList(), true);
						
						ActiveBossWaitUI( false);
						
						m_stageState = eSTAGESTATE.PLAYING;
						
						BattleHeader.UpdateNowTurn( (byte)(m_CurrentTurnInfo.m_CurrentTurn - 1));
						BattleHeader.PlayTween( BattleHeaderComponent.eAnimationType.OPEN, null);
						
						
						m_enemies.EndCommandInput();
						CommandInput.EndCommandInput( null);
					}
					break;

				case eSTAGESTATE.WAITING_FOR_MY_REVIVAL_START:
					// With no stones the revival is declined at once. Otherwise the countdown
					// dialog opens with label 10, a full slider, the stone count and its text, the
					// two buttons wired to accept and decline, and a 10-second timer.
					if (G.UserInfo.stone.GetTotalStone() <= 0) {
						OnPushRevivalNo();
					} else {
						
						m_ui_continue = m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_Gameover");
						if (m_ui_continue == 0) {
							m_stageState = eSTAGESTATE.WAITING_FOR_MY_REVIVAL;
						}
						m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>().text = "10";
						m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("node1").GetComponent<UISlider>().value = 1.0f;
						m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("text1").GetComponent<UILabel>().text = G.UserInfo.stone.GetTotalStone().ToString();
						
						m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("text3").GetComponent<UILabel>().text = String.ConvertString(394177);
						
						EventDelegate.Add( m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("button0").GetComponent<UIButton>().onClick, new EventDelegate.Callback( OnPushRevivalYes));
						EventDelegate.Add( m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("button1").GetComponent<UIButton>().onClick, new EventDelegate.Callback( OnPushRevivalNo));
						
						m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play();
						m_waitTime = 10.0f;
						m_stageState = eSTAGESTATE.WAITING_FOR_MY_REVIVAL;
					}
					break;

				case eSTAGESTATE.WAITING_FOR_MY_REVIVAL:
					// Counts down each frame: the slider shows m_waitTime / 10 and the label the
					// rounded-up seconds, e.g. 7.3 seconds gives 0.73 and "8". The label is
					// written only when its text changes. At 0 or less the slider and label go to
					// zero and the revival is declined.
					m_waitTime -= Time.deltaTime;
					if (m_waitTime <= 0.0f) {

						m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("node1").GetComponent<UISlider>().value = 0.0f;
						m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>().text = "0";
						OnPushRevivalNo();
					} else {
						m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("node1").GetComponent<UISlider>().value = m_waitTime / 10.0f;

						var str = Mathf.CeilToInt(m_waitTime).ToString();
						if (str != m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>().text) {
							m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>().text = str;
						}
					}
					break;

				case eSTAGESTATE.WAITING_FOR_MY_REVIVAL_RESPONSE:
					// PLAYING resumes once ResRevival has arrived; the countdown panel is removed
					// here.
					if( G.g_stageTask.m_CurrentTurnInfo.m_IsResponseRevivalReceive) {
						m_stageState = eSTAGESTATE.PLAYING;
					}
					m_uiManager.remove( m_ui_continue);
					break;

				// One-frame step: hides the battle UI and shows the wait panel, then waits for the
				// other players' decision.
				case eSTAGESTATE.WAITING_FOR_OTHER_REVIVAL_START:
					m_uiManager.setActive( m_uiids[eUIID.BATTLESTATUS], false);
					PlayerHpBuffGauge.SetActive( GetMyPlayerController().characters.Keys.ToList(), false);
					ActiveBossWaitUI( true);
					
					m_stageState = eSTAGESTATE.WAITING_FOR_OTHER_REVIVAL_PUSH;
					break;
					
				case eSTAGESTATE.WAITING_FOR_OTHER_REVIVAL_PUSH:
					// Ends the revival wait once the next turn is pushed.
					if( G.g_stageTask.m_CurrentTurnInfo.m_IsPushNextTurnReceive) {
						m_uiManager.setActive( m_uiids[eUIID.BATTLESTATUS], true);
						PlayerHpBuffGauge.SetActive( GetMyPlayerController().characters.Keys.ToList(), true);
						
						ActiveBossWaitUI( false);
						
						m_stageState = eSTAGESTATE.PLAYING;
					}
					break;
				case eSTAGESTATE.WAITING_FOR_REJOIN_LOAD:
					// Without rejoin data the stage is force-retired and returns to the lobby.
					if (m_RejoinInfo == null)
					{
						var apiForceRetire = new ApiForceRetire();
						apiForceRetire.Initialize( ApiErrorConfig.eSCREENID.UNSUPPORTED);
						WebRequestManager.WebRequest( apiForceRetire);
						
						G.ShowSystemMessage(String.ConvertString(3), GotoLobby);
						return;
					}
					
					// ロードが終わったらスティックマンを更新
					foreach (PlayerController player in m_RejoinInfo.m_Players)
					{
						// Returns each frame until every character of every rejoined player
						// reports IsInGame.
						foreach (PlayerModel character in player.characters.Values)
						{
							if (character.IsInGame() == false)
							{
								return;
							}
						}
					}

					foreach (PlayerController player in m_RejoinInfo.m_Players)
					{
						// The same friend code on a lane keeps the existing controller and deletes
						// the newly loaded models. A different player replaces the old controller,
						// characters, unit entries, UI lane, gauges, status and name plate, and
						// updates m_myLane if the new player is the local one.
						if (m_players[player.userinfo.lane].userinfo.friendcode == player.userinfo.friendcode)
						{
							foreach (PlayerModel character in player.characters.Values)
							{
								character.Delete();
							}
						}
						else
						{
							foreach (PlayerModel character in m_players[player.userinfo.lane].characters.Values)
							{
								TriLogger.Log("Remove Player: " + character.LocalNpcID);
								character.Delete();
								m_units.Remove(character.LocalNpcID);
							}
							
							TriLogger.Log("Remove Player lane: " + player.userinfo.lane);
							m_players.Remove(player.userinfo.lane);
							player.initModel();
							foreach (PlayerModel character in player.characters.Values)
							{
								character.Fighting();
								m_units.Add(character.LocalNpcID, character);
								TriLogger.Log("Add Player: " + character.LocalNpcID);
							}
							m_players.Add(player.userinfo.lane, player);
							if (player.userinfo.isMine) m_myLane = player.userinfo.lane;
							
							player.InitializeUILane(m_myLane);
							PlayerHpBuffGauge.ReplaceStatus(player);
							BattleHeader.BattleStatus.UpdatePlayerStatus(player);
							m_pnameobjs[player.userinfo.lane].SetUserName(player.userinfo.username);
						}
					}
					
					// Rejoin applied; the next turn push restarts play from WAITING_FOR_NEXT_TURN.
					m_stageState = eSTAGESTATE.WAITING_FOR_NEXT_TURN;
					break;
			}
		}
		
		/// <summary>
		/// Also ticks the connection and chat during scenes. The LOSE scene waits for m_isPushEnd,
		/// set by GotoLobby or OnPushGiveup, before going to the result.
		/// </summary>
		protected override void OnLateDirection() {
			if( m_pear.IsConnected) {
				m_pear.tick();
			}
			if (m_raidBattleChat != null)
			{
				m_raidBattleChat.LateUpdate();
			}
			
			switch( m_directionState) {
				case eDIRECTIONSTATE.LOSE:
					if( m_isPushEnd) {
						m_directionState = eDIRECTIONSTATE.NONE;
						m_stageState = eSTAGESTATE.WAITING_FOR_RESULT;
					}
					break;
			};
		}
		
		protected override void OnReleaseEvent() {
			if( m_pear.IsConnected) {
				m_pear.Disconnect();
			}
		}
		
		/// <summary>
		/// Ignores every message until loading is complete. SEND_COMMENT sends the chat text to the
		/// server and returns true. FORM_COMMENT finds the sender by lane, drops blocked users,
		/// shows the text in the battle chat and forwards the name, the leader character's hair and
		/// face ids, the text and the time to the chat task.
		/// </summary>
		protected override object HandleMessageEvent( Message message) {
			
			if (m_loadState != eSTAGELOADSTATE.LOAD_COMPLETE) return null;
			
			switch( (GameMessageID2)message.ID) {
				case GameMessageID2.SEND_COMMENT:
					var sendchat = new ProtocolSendChat();
					sendchat.message = (string)message.param;
					m_pear.Send( sendchat);
					return true;
				case GameMessageID2.FORM_COMMENT:
					ReceiveChatMessageArgument inmessage = (ReceiveChatMessageArgument)message.param;
					PlayerController formcontroller = m_players[(eLANETYPE)inmessage.lane];
					
					if (G.BlockListModel.IsBlockUser(formcontroller.userinfo.friendcode))
					{
						return null;
					}
					
					m_raidBattleChat.RecieveBattleChat(formcontroller.userinfo.uilane , inmessage.message);
					

					BattleChatMessageArgument outeMessage = new BattleChatMessageArgument();
					
					var modelArray= formcontroller.GetCharacterForClass(formcontroller.userinfo.leader);
					outeMessage.friendCode = formcontroller.userinfo.friendcode;
					outeMessage.name = formcontroller.userinfo.username;
					outeMessage.hairCode = modelArray.HairId;
					outeMessage.faceCode = modelArray.FaceId;
					outeMessage.message = inmessage.message;
					outeMessage.time = inmessage.time;
					
					G.taskScheduler.PostMessage( TaskType.ChatTask, ( ushort)ChatMessageID2.RECIEVEIN, outeMessage);
					
					return null;
			}
			
			return null;
		}
		
		/// <summary>
		/// States in which a dropped connection is offered a reconnect rather than a forced retire.
		/// </summary>
		protected override bool IsReconnect() {
			if (   m_stageState == eSTAGESTATE.PLAYING
				|| m_stageState == eSTAGESTATE.WAITING_PUSH_FIRSTTURN
				|| m_stageState == eSTAGESTATE.WAITING_FOR_NEXT_TURN
				|| m_stageState == eSTAGESTATE.WAITING_FOR_OTHER_REVIVAL_START
				|| m_stageState == eSTAGESTATE.WAITING_FOR_OTHER_REVIVAL_PUSH
				|| m_stageState == eSTAGESTATE.WAITING_FOR_RECONNECT) return true;
			return false;
		}
		
		/// <summary>
		/// JOIN after a reconnect sends a rejoin request; during loading it moves the load machine
		/// to the join request. GAMEEND_FORCE offers a reconnect in reconnectable states if no
		/// result has arrived; otherwise it force-retires, shows a message, sets CRITICAL_ERROR and
		/// disconnects, which makes DelivaryProtocol's guards drop later messages.
		/// </summary>
		protected override void HandleNetworkEvent( Message message) {
			
			switch( (GameMessageID2)message.ID) {
                case GameMessageID2.JOIN:
					if (m_stageState == eSTAGESTATE.WAITING_FOR_RECONNECT)
					{
						RejoinRequest();
					}
					else
					{
						m_loadState = eSTAGELOADSTATE.WAITING_REQUEST_JOIN_ROOM;
					}
					break;
                    case GameMessageID2.GAMEEND_FORCE:
					if (IsReconnect() && m_IsPushGameEndReceive == false) {
						G.ShowSystemMessage(String.ConvertString(330683), ReconnectRequest);
						m_stageState = eSTAGESTATE.WAITING_FOR_RECONNECT_DIALOG;
					} else {
						var apiForceRetire = new ApiForceRetire();
						apiForceRetire.Initialize( ApiErrorConfig.eSCREENID.UNSUPPORTED);
						WebRequestManager.WebRequest( apiForceRetire);
						
						TriLogger.LogE( "----- Reconnect & GameEndReceive:" + G.UserInfo.FriendCode);
						G.ShowSystemMessage(String.ConvertString(3), GotoLobby);
						m_stageState = eSTAGESTATE.CRITICAL_ERROR;
						m_pear.Disconnect();
					}
					break;
			}
		}
		
		/// <summary>
		/// Before the target is decided, moves the local marker, stores the target, sends it for
		/// the current turn and marks it RESERVED; after DECIDED changes are ignored.
		/// </summary>
		public override void OnChangeTarget( byte LocalNpcID) {

			switch( m_CurrentTurnInfo.m_TargetButtonState) {
				case eTARGETBUTTONSTATE.NONE:
				case eTARGETBUTTONSTATE.RESERVED:
					m_enemies.ChangeTarget( m_players[m_myLane].userinfo.uilane, m_players[m_myLane].m_target, LocalNpcID);
					m_players[m_myLane].setTarget( LocalNpcID);
					var target = new ProtocolSendSetTarget();
					target.turn = (ushort)m_CurrentTurnInfo.m_CurrentTurn;
					target.localNpcId = LocalNpcID;
					m_pear.Send( target);

					m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.RESERVED;
		
					
					break;
				case eTARGETBUTTONSTATE.DECIDED:
					break;
			}
		}
		
		/// <summary>
		/// Deciding works only after a change was sent (RESERVED): locks the marker, sends the
		/// decision and sets DECIDED. In NONE or DECIDED nothing happens.
		/// </summary>
		public override void OnDecidedTarget() {
			
			switch( G.g_stageTask.m_CurrentTurnInfo.m_TargetButtonState) {
				case eTARGETBUTTONSTATE.NONE:
					break;
				case eTARGETBUTTONSTATE.RESERVED:
					m_enemies.TargetDecided( m_players[m_myLane].m_target);
					var decidetarget = new ProtocolSendDecidedTarget();
					decidetarget.turn = (ushort)m_CurrentTurnInfo.m_CurrentTurn;
					decidetarget.localNpcId = m_players[m_myLane].m_target;
					m_pear.Send( decidetarget);
					m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.DECIDED;
					break;
				case eTARGETBUTTONSTATE.DECIDED:
					break;
			}
		}
		
		/// <summary>
		/// For every other lane whose target exists in m_units, draws its marker from no previous
		/// target (0) and points its target line at the target's body.
		/// </summary>
		public override void SetOtherPlayerTarget() {
			foreach( PlayerController player in m_players.Values) {
				if( player.userinfo.lane == m_myLane) continue;
                if (m_units.ContainsKey(player.m_target))
                {
                    m_enemies.ChangeTarget(player.userinfo.uilane, 0, player.m_target);
                    player.setTarget(player.m_target);
                    TargetLine.SetNode(player.userinfo.lane, TargetLineComponent.eObject.END, m_units[player.m_target].GetNodeTransform(eMODELNODES.BODY).gameObject);
                    TargetLine.SetActive(player.userinfo.lane, true);
                }
			}
		}

		public override void SendDebugString( string str) {
			TriLogger.Log( str);
		}
		
		/// <summary>
		/// Ignored while a shuffle is running or after the command is decided. Reserves the command
		/// locally, shows the total cost returned by ReserveButton in the footer and sends the
		/// reservation for the current turn.
		/// </summary>
		public override void OnPushCommand( byte LocalNpcID, Damage.eSKILL_POSITION Position) {
			
			if( IsPlayingShuffle)
				return;
			
			switch( G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState) {
				case eSKILLBUTTONSTATE.NONE:
				case eSKILLBUTTONSTATE.RESERVED:
					m_players[m_myLane].ReservedCommand( LocalNpcID, Position);
					byte allcost = CommandInput.ReserveButton( LocalNpcID, Position);
					BattleFooter.SelectCost( m_players[m_myLane].NowCost, allcost);

					G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.RESERVED;
					
					var skill = new ProtocolSendReservedCommand();
					skill.turn = (ushort)m_CurrentTurnInfo.m_CurrentTurn;
					skill.localNpcId = LocalNpcID;
					skill.position = (byte)Position;
					m_pear.Send( skill);
					break;
				case eSKILLBUTTONSTATE.DECIDED:
					//もう選択できんようにして.
					break;
			}
		}
		
		/// <summary>
		/// Works only in RESERVED. Gets the skills not yet decided; null does nothing. Sends one
		/// decided command per entry and sets each character's current skill, then charges the
		/// skill_cost of the last entry enumerated once to the footer and the controller, and locks
		/// the buttons.
		/// </summary>
		public override void OnPushCommandDecided() {
			
			if( IsPlayingShuffle)
				return;
			
			switch( G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState) {
				case eSKILLBUTTONSTATE.NONE:
					break;
				case eSKILLBUTTONSTATE.RESERVED:
					//チーム内に、決定要求を送っていないスキルが１つでもあったら要求を送信する.
					var decied = m_players[m_myLane].GetDeciedSkill();
					
					if( decied == null) {
						TriLogger.Log( "no decied");
						return;
					}
					
					G.g_stageTask.BattleFooter.PlayShuffleTween( BattleFooterController.eSHUFFLE_TWEEN.CLOSE, null);
					
					PlayerSkill skillparam = new PlayerSkill();
					foreach( KeyValuePair<byte, Damage.eSKILL_POSITION> tmp in decied) {
						var decidedskill = new ProtocolSendDecidedCommand();
						decidedskill.turn = (ushort)m_CurrentTurnInfo.m_CurrentTurn;
						decidedskill.localNpcId = tmp.Key;
						decidedskill.position = (byte)tmp.Value;
						m_pear.Send( decidedskill);
						TriLogger.Log( "decied:" + tmp.Key + "," + tmp.Value);
						m_players[m_myLane].characters[tmp.Key].m_NowSkill = m_players[m_myLane].getSkill( tmp.Key, tmp.Value);
						skillparam = m_players[m_myLane].characters[tmp.Key].m_NowSkill;
					}
					BattleFooter.UseCost( m_players[m_myLane].NowCost, skillparam.skillParam.skill_cost);
					m_players[m_myLane].UseCost( skillparam.skillParam.skill_cost);
					CommandInput.DecidedButton();
					G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.DECIDED;
					break;
				case eSKILLBUTTONSTATE.DECIDED:
					//もう選択できんようにして.
					break;
			}
		}
		
		/// <summary>
		/// Sends a bet on the given UI lane's player, when IsBet allows it, and marks the bet as
		/// sent on the local controller.
		/// </summary>
		public override void OnPushBet( eUILANE UILane) {
			if( !IsBet(UILane)) return;
			
			var request = new ProtocolRequestBet();
			request.turn = (ushort)m_CurrentTurnInfo.m_CurrentTurn;
			request.lane = (byte)GetPlayerFromUI( UILane).userinfo.lane;
			m_pear.Send( request);
			GetMyPlayerController().IsSendBet = true;
		}

		/// <summary>
		/// Reports the end of turn playback for the current turn; only sent while PLAYING.
		/// </summary>
		public override void FinishTurnEnd() {

			if( m_stageState != eSTAGESTATE.PLAYING) return;

			var end = new ProtocolSendFinishTurnEnd();
			end.turn = (ushort)G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn;
			m_pear.Send( end);
		}
		
		/// <summary>
		/// Sends the ready signal for the current turn.
		/// </summary>
		public override void NextReady()
		{
			var ready = new ProtocolSendReady();
			ready.turn = (ushort)G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn;
			m_pear.Send( ready);
		}

		/// <summary>
		/// m_isPushEnd also releases the LOSE scene wait in OnLateDirection.
		/// </summary>
		public override void GotoLobby() {
			
			m_stageState = eSTAGESTATE.WAITING_FOR_RELEASE;
			m_isPushEnd = true;
		}

		/// <summary>
		/// Closes chat and turns raid chat and chatting off, builds result data from the unread
		/// result's reward and mission data, and loads the unread reward task in place of this one.
		/// </summary>
		private void GotoUnreadRewardAndLobby(UnreadStageResult unreadResult) {
			
			G.taskScheduler.SendMessage(TaskType.ChatTask, (ushort)ChatMessageID2.CLOSE, null);
			G.taskScheduler.SendMessage(TaskType.ChatTask, (ushort)ChatMessageID2.ON_CHATRAID, false);
			G.taskScheduler.SendMessage(TaskType.ChatTask, (ushort)ChatMessageID2.ON_CHATTING, false);
			
			var responseData = new BattleResultResponseData();
			responseData.Reward = unreadResult.Reward;
			responseData.MissionProgresses = unreadResult.MissionProgresses;
			responseData.MissionRewards = unreadResult.MissionRewards;
			var result = new ResultData((ushort)unreadResult.MasterStageId, responseData, unreadResult.Win);
			
			LoadTaskManager.Load(new LoadTask.LoadSetting(
				this, new UnreadRewordTask(new UnreadRewordTask.EntryArgs(result, (ushort)unreadResult.MasterStageId, unreadResult.Win))
				));
		}
		
		/// <summary>
		/// Sends a rejoin for the same room; ResRejoinRoom is taken only in the
		/// WAITING_FOR_REJOIN_REQUEST state set here.
		/// </summary>
		protected override void RejoinRequest() {
			var roomrequest = new ProtocolRequestRejoinRoom();
			roomrequest.friendCode = G.UserInfo.FriendCode;
			roomrequest.roomId = (uint)m_args.m_roomid;
			roomrequest.lesserBattleCount = m_args.m_encountnum;
			m_pear.Send( roomrequest);
			m_stageState = eSTAGESTATE.WAITING_FOR_REJOIN_REQUEST;
		}
		
		/// <summary>
		/// Prepares for a reconnect. During target selection the local lane root is reset to the
		/// normal center spot. The phase controller and turn-end and next-turn flags are cleared so
		/// OnLateUpdateEvent rebuilds play after the next push. On reconnect failure the stage is
		/// force-retired; on success the JOIN event sends the rejoin.
		/// </summary>
		protected override void ReconnectRequest() {
			if (m_battle != null && m_battle.IsNowPhase(typeof(RaidTargetSelect))) {
				LaneGroupPosInfo start = m_laneGroup.getLaneGroupPosInfo( eLANEINDEX.NORMAL);
				m_playerLaneRoot[m_myLane].transform.localPosition = start.getLanePosInfo("center").pos;
				m_playerLaneRoot[m_myLane].transform.eulerAngles = start.getLanePosInfo("center").angle;
			}
			m_battle = null;
			m_CurrentTurnInfo.m_IsPushTurnEndReceive = false;
			m_CurrentTurnInfo.m_IsPushNextTurnReceive = false;
			TargetLine.SetAllActive( false);
			m_enemies.EndCommandInput();
			CommandInput.EndCommandInput( null);
			SetWaiting();
			
			if ( m_pear.Reconnect() == false) {
				
				var apiForceRetire = new ApiForceRetire();
				apiForceRetire.Initialize( ApiErrorConfig.eSCREENID.UNSUPPORTED);
				WebRequestManager.WebRequest( apiForceRetire);
				
				TriLogger.LogE( "----- Reconnect Error:" + G.UserInfo.FriendCode);
				G.ShowSystemMessage(String.ConvertString(3), GotoLobby);
				return;
			}
			
			m_stageState = eSTAGESTATE.WAITING_FOR_RECONNECT;
		}
		
		/// <summary>
		/// Sends give-up and heads for release; m_isPushEnd also ends any LOSE scene wait.
		/// </summary>
		public override void OnPushGiveup() {
			m_pear.Send( new ProtocolSendGiveUp());
			m_stageState = eSTAGESTATE.WAITING_FOR_RELEASE;
			m_directionState = eDIRECTIONSTATE.NONE;
			m_isPushEnd = true;
		}

		/// <summary>
		/// Starts one shuffle at a time: sends it for the current turn, starts the local shuffle,
		/// clears skill selection and shown cost, and sets the shuffle reload to 3 turns for
		/// UpdateNextTurnInfo to count down.
		/// </summary>
		public override void OnPushShuffle() {
			
			if( IsPlayingShuffle)
				return;
			
			IsPlayingShuffle = true;
			
			var protocol = new ProtocolSendShuffle();
			protocol.turn = (ushort)m_CurrentTurnInfo.m_CurrentTurn;
			m_pear.Send( protocol);
			m_players[m_myLane].ShuffleStart();
			m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.NONE;
			BattleFooter.SelectCost( m_players[m_myLane].NowCost, 0);
			m_CurrentTurnInfo.ShuffleReloadTurn = 3;

			BattleFooter.PlayShuffleTween( BattleFooterController.eSHUFFLE_TWEEN.CLOSE, null);
			BattleFooter.SetShuffleReloadTurn(m_CurrentTurnInfo.ShuffleReloadTurn);
		}
		
		/// <summary>
		/// Returns a copy of the decided command ids in dictionary order, so callers are unaffected
		/// when DecidedCommands is replaced by a later push.
		/// </summary>
		protected virtual List<byte> GetCommandLocalNpcIDList() {
			List<byte> keyList = new List<byte>();
			foreach( byte npcid in m_CurrentTurnInfo.DecidedCommands.Keys) keyList.Add( npcid);
			return keyList;
		}
		
		/// <summary>
		/// Whether a bet on the given UI lane is allowed is decided by the local player's
		/// controller.
		/// </summary>
		public override bool IsBet( eUILANE UILane) {
			return GetMyPlayerController().IsBet( UILane);
		}

		public override void OnPushAuto() {
			base.OnPushAuto();
		}
	}
}
