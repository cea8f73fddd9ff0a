/*
 * Runs one networked arena battle between two teams on the client, from loading and joining a
 * server room through turn playback to the result screen. LoadStageData moves m_loadState forward
 * one step per call. DelivaryProtocol is fed by m_pear, parses each server push, and stores the
 * data in m_CurrentTurnInfo, arenaDamageInfo, arenaNextTurnInfo or arenaResult, usually raising a
 * received flag. OnLateUpdateEvent polls m_stageState and those flags and starts a PhaseController
 * for each turn, whose phases call back into overrides here such as CommandExec, ShieldExec and
 * UpdateNextTurnInfo to replay the server's results. Opening and ending scenes are coroutines
 * chained through OnEndDirection; each one sets m_directionState first so the callback knows which
 * scene just ended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Managers;
using LANRIVEX.Units;
using LANRIVEX.Protocol;
using LANRIVEX.Phase;
using LANRIVEX.Controller;
using LANRIVEX.Fields;
using LANRIVEX.Api;
using BuffAndDebuffParameter = Damage.BuffAndDebuffParameter;

namespace LANRIVEX.Task
{
	/// <summary>
	/// Base-class fields such as m_units (every unit keyed by local npc id), m_CurrentTurnInfo and
	/// m_uiManager hold most of the state this class reads and writes.
	/// </summary>
	public class ArenaTask : StageTaskBase
	{
		/// <summary>
		/// The arena menu posts this before the task exists; it has no handler.
		/// </summary>
		public enum MessageId : ushort
		{
			REQUEST_MY_ROOMINFO = 30000,
		}

		/// <summary>
		/// Combo cut-in panel component. It is created in CreateArenaUI and driven by StartCutin
		/// and EndCutin.
		/// </summary>
		protected BattleCutinComponent component;
		/// <summary>
		/// The wipe panel id and its object list are set by WipeCloseDirection and released by
		/// WipeOpenDirection's tween callback, so the open wipe needs the close wipe to have run
		/// first.
		/// </summary>
		private Art_GameObjectList WipeObjectList;
		private ushort PnlWipe;
		/// <summary>
		/// Panel id of the cut-in prefab that component is attached to.
		/// </summary>
		private ushort PnlCutin;

		/// <summary>
		/// Set by ReadJoinProtocol from whichever team reports IsMyTeam. Both keep their default
		/// enum value until a join or rejoin reply arrives.
		/// </summary>
		private eTEAM myTeam;
		private eTEAM enemyTeam;

		/// <summary>
		/// Holds both teams keyed by eTEAM and is built from the join or rejoin reply. It is null
		/// before that, which is why every getter below checks it first.
		/// </summary>
		private Dictionary<eTEAM,TeamInfo> Teams;
		/// <summary>
		/// Per-lane scene roots for the local team, filled once by CreateArenaHierarchie for every
		/// lane from CENTER through BOSS. The BOSS root holds the friendly obelisk, and the
		/// user-name roots receive the name plates from CreateCharacters.
		/// </summary>
		private Dictionary<eLANETYPE,GameObject> PlayerRoots = new Dictionary<eLANETYPE, GameObject> ();
		private Dictionary<eLANETYPE,GameObject> PlayerUserNameRoots = new Dictionary<eLANETYPE, GameObject> ();
		private Dictionary<eLANETYPE,GameObject> PlayerTargetNodes = new Dictionary<eLANETYPE, GameObject> ();

		/// <summary>
		/// Enemy-side counterparts of the local roots. The roots are turned 180 degrees, and the
		/// BOSS root holds the enemy obelisk.
		/// </summary>
		private Dictionary<eLANETYPE,GameObject> EnemyRoots = new Dictionary<eLANETYPE, GameObject> ();
		private Dictionary<eLANETYPE,GameObject> EnemyUserNameRoots = new Dictionary<eLANETYPE, GameObject> ();
		private Dictionary<eLANETYPE,GameObject> EnemyTargetNodes = new Dictionary<eLANETYPE, GameObject> ();

    	/// <summary>
    	/// Socket to the arena server. OnAddEvent routes its received protocols to
    	/// DelivaryProtocol, OnLateUpdateEvent ticks it while it is connected, and OnReleaseEvent
    	/// disconnects it.
    	/// </summary>
    	private ServerPear m_pear = new ServerPear();

    	/// <summary>
    	/// Result screen data and controller. Both are created in the WAITING_FOR_RESULT_ARENA
    	/// state, and the controller is polled until IsDone and cleaned up on release.
    	/// </summary>
    	private UIArenaBattleResultData arenaBattleResultData = null;
    	private ArenaBattleResultController arenaResultControl = null;

		/// <summary>
		/// Keeps the screen awake for the whole battle. The WAITING_FOR_RESULT_ARENA_RESPONSE state
		/// restores the system sleep setting once the result screen is done.
		/// </summary>
		public ArenaTask(ushort stageid,bool isStageChange,StageChangeArgs args)
		:base(stageid,isStageChange,args)
		{
			IsArena = true;
			IsBoss = true;

			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}

		/// <summary>
		/// Callback shared by every direction coroutine; it dispatches on the m_directionState that
		/// the finished coroutine set. The opening chain is EntryDirection (BOSS_SPAWN), wipe
		/// close, wipe open and SkillDealRendition (BOSS_SKILL_DEAL), after which the client
		/// reports that it is ready. The ending chain is a break, kill or judgement scene
		/// (BOSS_DEAD), then the win or lose scene.
		/// </summary>
		private void OnEndDirection()
		{
			switch(m_directionState)
			{
				case eDIRECTIONSTATE.BOSS_SPAWN:
					G.dataloadManager.StartCoroutine(WipeCloseDirection(new System.Action(OnEndDirection)));
					break;
				case eDIRECTIONSTATE.BOSS_SPAWN_WIPE_CLOSE:
					// Idle motions are reset while the wipe covers the screen, before it opens
					// again.
					UpdateNextTurnReady();
					G.dataloadManager.StartCoroutine(WipeOpenDirection(new System.Action(OnEndDirection)));
					break;
				case eDIRECTIONSTATE.BOSS_SPAWN_WIPE_OPEN:
					groundUIController.SetAlpha(1.0f);
					G.dataloadManager.StartCoroutine(SkillDealRendition(new System.Action(OnEndDirection)));
					break;
				case eDIRECTIONSTATE.BOSS_SKILL_DEAL:
					// Only after the whole opening does the client send its first-ready signal.
					// m_IsSendFirstReady then keeps PUSH_FIRSTTURN_START from redoing the waiting
					// setup.
					m_directionState = eDIRECTIONSTATE.NONE;
					m_pear.Send(new ProtocolArenaSendFirstReady());
					m_CurrentTurnInfo.m_IsSendFirstReady = true;
					// The first turn starts in OnLateUpdateEvent once
					// m_IsPushFirstTurnStartReceive has been set by PUSH_FIRSTTURN_START.
					m_stageState = eSTAGESTATE.WAITING_PUSH_FIRSTTURN;
					ActiveBossWaitUI(true);
					break;
				case eDIRECTIONSTATE.BOSS_DEAD:
					// SetWinLose runs here before WinDirection, while LoseDirection calls it
					// itself.
					if(m_stageResult == eSTAGERESULT.WIN)
					{
						G.audioManager.PlayBGM(5, 1.0f);
						SetWinLose();
						G.dataloadManager.StartCoroutine(WinDirection(new System.Action(OnEndDirection)));
					}
					else
					{
						G.audioManager.PlaySE(3006, eSOUNDPRIORITY.JINGLE_SE);
						G.audioManager.StopBGM();
						G.dataloadManager.StartCoroutine(LoseDirection(new System.Action(OnEndDirection)));
					}
					break;
				// LoseDirection also sets WIN, so both endings finish in this case and hand over
				// to the result states.
				case eDIRECTIONSTATE.WIN:
					GetMyTeam().SetPosition(m_arenaIntervalGroup,5);
					ArenaCameraChange(eARENACAMERAINDEX.LIKE);
					// OnLateUpdateEvent picks this state up on a later frame to clean the battle
					// UI and open the result screen.
					m_stageState = eSTAGESTATE.WAITING_FOR_RESULT_ARENA;
					m_directionState=eDIRECTIONSTATE.NONE;
					break;
			}
		}

		/// <summary>
		/// Shows each team's member info on a total power panel for three seconds, then starts the
		/// panel's close tween. The tween removes the panel itself, so this method does not wait
		/// for it. It then waits for the command input's first-turn deal rendition before invoking
		/// action.
		/// </summary>
		public override IEnumerator SkillDealRendition(System.Action action=null)
		{
			m_directionState = eDIRECTIONSTATE.BOSS_SKILL_DEAL;
			ArenaCameraChange(eARENACAMERAINDEX.DEFAULT);

			ushort ui = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_arenaTotalPower");
			ArenaTotalPowerComponent component = m_uiManager.getGameObject(ui).AddComponent<ArenaTotalPowerComponent>();

			// Each member goes into the panel slot for its UI lane.
			foreach(PlayerController player in GetMyTeam().Members.Values)
			{
				component.SetFriendUserInfo(player.userinfo.uilane,player.userinfo);
			}

			foreach(PlayerController player in GetEnemyTeam().Members.Values)
			{
				component.SetEnemyUserInfo(player.userinfo.uilane,player.userinfo);
			}

			component.PlayTween(ArenaTotalPowerComponent.eAnimationType.OPEN);

			yield return new UnityEngine.WaitForSeconds(3);

			component.PlayTween(ArenaTotalPowerComponent.eAnimationType.CLOSE,()=>{
				m_uiManager.remove(ui);
			});

            yield return G.dataloadManager.StartCoroutine(G.g_stageTask.CommandInput.FirstTurnDealRendition());

			if(action != null)
			{
				action.Invoke();
			}

			yield break;
		}

		/// <summary>
		/// Prepares the cut-in for the local team's decided commands and returns whether the combo
		/// wipe variant is used. IsPrivaVan is true only when three conditions all hold: the enemy
		/// obelisk is faint, DecidedCommands holds exactly three entries, and every counted skill
		/// shares one mark of SLASH, SPEAR or SMASH. A skill is counted when it has a nonzero id
		/// and a controller.
		/// </summary>
		public override bool StartCutin()
		{
			eMARKCATEGORY SameMark = eMARKCATEGORY.NONE;
			bool IsObeliskMarkSlashOrSpearOrSmash=true;
			// Bet skill displays are first shown for every local player, then hidden again below
			// for those who act.
			foreach(PlayerController controller in GetPlayersController())
			{
				CommandInput.SetBetSkillHide(controller.userinfo.uilane,false);
			}
			foreach(byte LocalNpcID in GetCommandLocalNpcIDList())
			{
				PlayerModel player=(PlayerModel)m_units[LocalNpcID];

                // Entries with skill id 0 take no part in the cut-in or the mark check.
                if (player.m_NowSkill.m_skillid == 0) continue;

				PlayerController controller=GetPlayerController(LocalNpcID);
				if(controller==null) continue;

				CommandInput.SetBetSkillHide(controller.userinfo.uilane,true);
				player.WeaponReady();
				component.Entry(controller,player);

				// SameMark takes the first mark seen, and any later different mark clears the
				// flag. For example, SPEAR, SPEAR, SPEAR keeps it true, while SPEAR, SMASH, SPEAR
				// clears it. A NONE first mark leaves SameMark at NONE, so the next mark is
				// treated as the first.
				if(IsObeliskMarkSlashOrSpearOrSmash)
				{
					if(SameMark == eMARKCATEGORY.NONE)
					{
						SameMark = player.m_NowSkill.skillParam.SameMark;
					}
					else
					{
						if(player.m_NowSkill.skillParam.SameMark != SameMark)
						{
							IsObeliskMarkSlashOrSpearOrSmash=false;
						}
					}

				}
			}

			bool IsPrivaVan=false;

			if(m_units[Teams[enemyTeam].Obelisk.NpcID].IsFaint())
			{
				if(IsObeliskMarkSlashOrSpearOrSmash)
				{
					if(SameMark==eMARKCATEGORY.SLASH ||
					   SameMark==eMARKCATEGORY.SPEAR ||
					   SameMark==eMARKCATEGORY.SMASH)
					{
					   	if(m_CurrentTurnInfo.DecidedCommands.Count==3)
					   	{
					   		IsPrivaVan=true;
					   	}
					}
				}
			}

			// Enemy actors only ready their weapons; they get no cut-in entry.
			foreach(byte LocalNpcID in m_CurrentTurnInfo.EnemyDecidedCommands.Keys)
			{
				if(!m_units.ContainsKey(LocalNpcID)) continue;

				PlayerModel player=(PlayerModel)m_units[LocalNpcID];
				
                if (player.m_NowSkill.m_skillid == 0) continue;

				player.WeaponReady();
			}
			// Target lines for both sides are hidden for the cut-in.
			TargetLine.SetAllActive(false);
			TargetLine.SetEnemyAllActive(false);
			CommandInput.PlayCutinOpen();
			component.WipeIn(IsPrivaVan);

			return IsPrivaVan;
		}

		/// <summary>
		/// Closes the cut-in and the command input. It also hides the bet skill display for every
		/// local player, undoing the shown state set at the start of StartCutin.
		/// </summary>
		public override void EndCutin()
		{
			component.WipeOut();
			CommandInput.EndCommandInput();
			CommandInput.PlayCutinClose();
			foreach(PlayerController controller in GetPlayersController())
			{
				CommandInput.SetBetSkillHide(controller.userinfo.uilane,true);
			}
		}

		/// <summary>
		/// Starts the ending scene and records the result summary. The scene is chosen in a fixed
		/// order: first a destroyed obelisk of the losing side, then a wiped-out losing team,
		/// otherwise the judgement. On a win, the first two cases count as perfect.
		/// </summary>
		public override void PlayBossDieDirection()
		{
			BattleHeader.BattleStatus.ForceClose();
			BattleHeader.SetMenuActive(false);

        	bool IsPerfect=false;

			if(m_stageResult == eSTAGERESULT.WIN)
			{
				G.audioManager.StopBGM();
				G.audioManager.PlaySE(3005,eSOUNDPRIORITY.JINGLE_SE);
				// A LeftHpRatio of 0 or less means the obelisk is destroyed. This check takes
				// priority over the alive count.
				if(m_units[GetEnemyObelisk()].Param.LeftHpRatio() <= 0)
				{
					IsPerfect = true;
					G.dataloadManager.StartCoroutine(ObeliskBreakDirection(GetEnemyObelisk(),new System.Action(OnEndDirection)));
				}
				else if(GetEnemyTeam().GetAliveNum() <= 0)
				{
					IsPerfect = true;
					G.dataloadManager.StartCoroutine(PlayerKillDirection(new System.Action(OnEndDirection)));
				}
				else
				{
					G.dataloadManager.StartCoroutine(JudgementDirection(new System.Action(OnEndDirection)));
				}
			}
			else
			{
				// On a loss, the same order is checked from the local side, and IsPerfect stays
				// false.
				if(m_units[GetFriendObelisk()].Param.LeftHpRatio() <= 0)
				{
					G.dataloadManager.StartCoroutine(ObeliskBreakDirection(GetFriendObelisk(),new System.Action(OnEndDirection)));
				}
				else if(GetMyTeam().GetAliveNum() <= 0)
				{
					G.dataloadManager.StartCoroutine(PlayerKillDirection(new System.Action(OnEndDirection)));
				}
				else
				{
					G.dataloadManager.StartCoroutine(JudgementDirection(new System.Action(OnEndDirection)));
				}
			}

			// Both obelisk ratios go into the summary, even when the judgement scene decided the
			// result.
			ArenaResultInfo info = new ArenaResultInfo();
			info.Set(m_units[GetFriendObelisk()].Param.LeftHpRatio(),m_units[GetEnemyObelisk()].Param.LeftHpRatio(),
				(m_stageResult == eSTAGERESULT.WIN),(IsPerfect));

			// arenaResult is built on PUSH_BATTLE_END. Without it, the summary is only logged as
			// missing.
			if(arenaResult != null)
			{
				arenaResult.SetInfo(info);
			}
			else
			{
				TriLogger.LogW("result data none");
			}
		}

		/// <summary>
		/// Clears battle visuals before an ending scene: field colours, per-character state,
		/// effects, target select, battle panel, gauges and command input. If any character had to
		/// leave a guard pose, it waits one second so that motion can play; otherwise it finishes
		/// in the same frame.
		/// </summary>
		IEnumerator ClearBattleData()
		{
			m_fieldModel.ResetColor();
			foreach(var player in m_players.Values)
			{
				foreach(var character in player.characters.Values)
				{
					character.AllClean();
				}
			}

			bool isGuardOut = false;

			foreach(var player in m_players.Values)
			{
				foreach(var character in player.characters.Values)
				{
					if(character.IsGuardPose())
					{
						character.GuardOut();
						isGuardOut = true;
					}
				}				
			}

			m_effectManager.CleanUp();
			m_spriteEffectManager.CleanUp();
			m_enemies.CleanupTarget();
			m_uiManager.remove(m_uiids[eUIID.BATTLE]);
			PlayerHpBuffGauge.CleanUp();
			CommandInput.CleanUp();
			BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.CLOSE);
			groundUIController.SetAlpha(0.5f);

			if(isGuardOut)
			{
				yield return new UnityEngine.WaitForSeconds(1);
			}
			yield break;
		}

		/// <summary>
		/// Ending scene for a destroyed obelisk. It clears the battle, shows the perfect panel only
		/// on a win, plays the obelisk's dying motion under a win or lose camera, and invokes
		/// action after five seconds.
		/// </summary>
		IEnumerator ObeliskBreakDirection(byte DieObeliskID,System.Action action)
		{
			m_directionState = eDIRECTIONSTATE.BOSS_DEAD;
			yield return G.dataloadManager.StartCoroutine(ClearBattleData());

			ushort perfect = 0;
			ArenaPerfectComponent perfectComponent=null;
			if(m_stageResult == eSTAGERESULT.WIN)
			{
				perfect = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_Perfect");
				perfectComponent = m_uiManager.getGameObject(perfect).AddComponent<ArenaPerfectComponent>();
				perfectComponent.PlayTween(ArenaPerfectComponent.eAnimationType.OPEN);
			}

			if(m_units.ContainsKey(DieObeliskID))
			{
				m_units[DieObeliskID].Dying();
			}

			// A lead log line is added only when the destroyed obelisk belongs to the local team.
			if(GetFriendObelisk() == DieObeliskID)
			{
				m_LeadLog.Add(new LeadLogArgs(LANRIVEX.Tables.String.ConvertString(75780),null));
			}

			if(m_stageResult == eSTAGERESULT.WIN)
			{
				ArenaCameraChange(eARENACAMERAINDEX.PERFECTBREAK);
			}
			else
			{
				ArenaCameraChange(eARENACAMERAINDEX.LOSE);
			}

			yield return new UnityEngine.WaitForSeconds(5);

			// perfectComponent exists only on a win, so it is closed only then. The panel removes
			// itself when its close tween ends.
			if(m_stageResult == eSTAGERESULT.WIN)
			{
				perfectComponent.PlayTween(ArenaPerfectComponent.eAnimationType.CLOSE,()=>{
					m_uiManager.remove(perfect);
				});
			}

			if(action != null)
			{
				action.Invoke();
			}

			yield break;	
		}

		/// <summary>
		/// Ending scene for a wiped-out team. It follows the same five-second timing as
		/// ObeliskBreakDirection, uses the ALLDIE camera on a win, and adds a lead log line only on
		/// a loss.
		/// </summary>
		IEnumerator PlayerKillDirection(System.Action action)
		{
			m_directionState = eDIRECTIONSTATE.BOSS_DEAD;
			yield return G.dataloadManager.StartCoroutine(ClearBattleData());

			ushort perfect = 0;
			ArenaPerfectComponent perfectComponent=null;
			if(m_stageResult == eSTAGERESULT.WIN)
			{
				perfect = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_Perfect");
				perfectComponent = m_uiManager.getGameObject(perfect).AddComponent<ArenaPerfectComponent>();
				perfectComponent.PlayTween(ArenaPerfectComponent.eAnimationType.OPEN);
			}
			
			if(m_stageResult == eSTAGERESULT.LOSE)
			{
				m_LeadLog.Add(new LeadLogArgs(LANRIVEX.Tables.String.ConvertString(75781),null));
			}

			if(m_stageResult == eSTAGERESULT.WIN)
			{
				ArenaCameraChange(eARENACAMERAINDEX.ALLDIE);
			}
			else
			{
				ArenaCameraChange(eARENACAMERAINDEX.LOSE);
			}

			yield return new UnityEngine.WaitForSeconds(5);

			if(m_stageResult == eSTAGERESULT.WIN)
			{
				perfectComponent.PlayTween(ArenaPerfectComponent.eAnimationType.CLOSE,()=>{
					m_uiManager.remove(perfect);
				});
			}

			if(action != null)
			{
				action.Invoke();
			}

			yield break;	
		}

		/// <summary>
		/// Ending scene when neither side was destroyed or wiped out. It lines both teams up, shows
		/// each side's obelisk HP ratio and kill count, and plays the OPEN, GAUGEIN and KILLIN
		/// tweens one after another. Each tween sets IsTweenEnd in its callback while the loop
		/// polls it every frame. Pauses of 0.5, 0.5 and 1 second follow the three tweens.
		/// </summary>
		IEnumerator JudgementDirection(System.Action action)
		{
			m_directionState = eDIRECTIONSTATE.BOSS_DEAD;

			yield return G.dataloadManager.StartCoroutine(ClearBattleData());

			GetMyTeam().SetPosition(m_arenaIntervalGroup,4);
			GetEnemyTeam().SetPosition(m_arenaIntervalGroup,4,false);

			ushort judgement = 0;
			ArenaJudgementComponent judgementComponent = null;

			judgement = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_Judgement");
			// With a zero panel id or no component, the coroutine ends here without invoking
			// action.
			if(judgement==0)
			{
				yield break;
			}

			judgementComponent = m_uiManager.getGameObject(judgement).AddComponent<ArenaJudgementComponent>();

			if(judgementComponent==null)
			{
				yield break;
			}


			// Without a result from the server, both kill counts show as 0.
			if(arenaResult != null)
			{
				judgementComponent.SetJudgementInfo(ArenaJudgementComponent.eTeam.FRIEND,
					m_units[GetFriendObelisk()].Param.LeftHpRatio(),
					arenaResult.friend.kill);

				judgementComponent.SetJudgementInfo(ArenaJudgementComponent.eTeam.ENEMY,
					m_units[GetEnemyObelisk()].Param.LeftHpRatio(),
					arenaResult.enemy.kill);

			}
			else
			{
				judgementComponent.SetJudgementInfo(ArenaJudgementComponent.eTeam.FRIEND,
					m_units[GetFriendObelisk()].Param.LeftHpRatio(),
					0);

				judgementComponent.SetJudgementInfo(ArenaJudgementComponent.eTeam.ENEMY,
					m_units[GetEnemyObelisk()].Param.LeftHpRatio(),
					0);

			}


			ArenaCameraChange(eARENACAMERAINDEX.JUDGMENT);

			bool IsTweenEnd=false;

			judgementComponent.PlayTweens(ArenaJudgementComponent.eAnimationType.OPEN,()=>{
				IsTweenEnd=true;
			});

			while(IsTweenEnd==false)
			{
				yield return null;
			}

			yield return new UnityEngine.WaitForSeconds(0.5f);

			IsTweenEnd=false;

			judgementComponent.PlayTweens(ArenaJudgementComponent.eAnimationType.GAUGEIN,()=>{
				IsTweenEnd=true;
			});
			
			while(IsTweenEnd==false)
			{
				yield return null;
			}

			yield return new UnityEngine.WaitForSeconds(0.5f);

			IsTweenEnd=false;

			judgementComponent.PlayTweens(ArenaJudgementComponent.eAnimationType.KILLIN,()=>{
				IsTweenEnd=true;
			});

			while(IsTweenEnd==false)
			{
				yield return null;
			}

			yield return new UnityEngine.WaitForSeconds(1);

			// The panel is removed directly after the last pause, not in a tween callback.
			m_uiManager.remove(judgement);

			if(action != null)
			{
				action.Invoke();
			}

			yield break;	

		}

		/// <summary>
		/// Clears the field for the win or lose scene. Both obelisks and all enemy characters are
		/// hidden, the ground UI is turned off and the enemy name plates are destroyed, leaving
		/// only the local team, which is moved to interval index 2.
		/// </summary>
		private void SetWinLose()
		{
			m_units[GetFriendObelisk()].Hide();
			m_units[GetEnemyObelisk()].Hide();

			foreach(PlayerController controller in GetEnemyTeam().Members.Values)
			{
				foreach(PlayerModel character in controller.characters.Values)
				{
					character.Hide();
				}
			}

			groundUIController.SetActive(false);
			foreach(UserNamePlate plate in UserNamePlates[enemyTeam].Values)
			{
				plate.Destroy();
			}

			GetMyTeam().SetPosition(m_arenaIntervalGroup,2);
		}
		/// <summary>
		/// Puts every local character into its WIN idle motion and fighting state, shows the win
		/// panel, and invokes action after six seconds.
		/// </summary>
		public override IEnumerator WinDirection(System.Action action)
		{
			m_directionState = eDIRECTIONSTATE.WIN;
			foreach(PlayerController controller in GetMyTeam().Members.Values)
			{
				foreach(PlayerModel character in controller.characters.Values)
				{
					character.SetIdleMotion(eUNITMOTION.WIN);
					character.Fighting();
				}
			}
			ArenaCameraChange(eARENACAMERAINDEX.WIN);

			ushort ui = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_arenaWin");

			ArenaWinLoseComponent component = m_uiManager.getGameObject(ui).AddComponent<ArenaWinLoseComponent>();

			component.PlayTween();

			yield return new UnityEngine.WaitForSeconds(6);

			m_uiManager.remove(ui);
			if(action != null)
			{
				action.Invoke();
			}

			yield break;
		}

		/// <summary>
		/// Calls SetWinLose itself, plays the DIE motion on each local character, shows the lose
		/// panel, and invokes action after three seconds.
		/// </summary>
		public IEnumerator LoseDirection(System.Action action)
		{
			m_directionState = eDIRECTIONSTATE.WIN;
			SetWinLose();
			foreach(PlayerController controller in GetMyTeam().Members.Values)
			{
				foreach(PlayerModel character in controller.characters.Values)
				{
					character.m_motion.Play(LANRIVEX.Units.eUNITMOTION.DIE,0.25f);
				}
			}
			ArenaCameraChange(eARENACAMERAINDEX.LOSE);

			ushort ui = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_arenaLose");

			ArenaWinLoseComponent component = m_uiManager.getGameObject(ui).AddComponent<ArenaWinLoseComponent>();

			component.PlayTween();

			yield return new UnityEngine.WaitForSeconds(3);

			m_uiManager.remove(ui);
			if(action != null)
			{
				action.Invoke();
			}

			yield break;
		}

		/// <summary>
		/// Opening scene. The friendly obelisk is hidden until the wipe-close tween shows it again.
		/// The local team walks its entry path, then both teams move to their arena positions and
		/// the enemy obelisk starts its battle state. The waits add up to 6.5 seconds (1.5 + 3 + 2)
		/// before action runs.
		/// </summary>
		public IEnumerator EntryDirection(System.Action action)
		{
			m_directionState = eDIRECTIONSTATE.BOSS_SPAWN;
			m_units[GetFriendObelisk()].Hide();

			GetMyTeam().SetPosition(m_arenaIntervalGroup,3);

			BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.CLOSE);
			ArenaCameraChange(eARENACAMERAINDEX.SPAWN);
			LoadTaskManager.FadeIn(null);

			yield return new UnityEngine.WaitForSeconds(1.5f);

			GetMyTeam().PlayPathArenaEntryPosition(m_arenaIntervalGroup);

			yield return new UnityEngine.WaitForSeconds(3);

			GetMyTeam().UpdateArenaPosition(m_arenaIntervalGroup);
			GetEnemyTeam().UpdateArenaPosition(m_arenaIntervalGroup,false);

			m_units[GetEnemyObelisk()].BattleStart();
			yield return new UnityEngine.WaitForSeconds(2);
			if(action != null)
			{
				action.Invoke();
			}

			yield break;	
		}

		/// <summary>
		/// Adds the wipe panel and plays its tween0. The tween's callback opens the header, shows
		/// the friendly obelisk and releases the wait loop, which checks once per end of frame.
		/// PnlWipe and WipeObjectList stay set for WipeOpenDirection.
		/// </summary>
		public override IEnumerator WipeCloseDirection(System.Action action)
		{
			m_directionState = eDIRECTIONSTATE.BOSS_SPAWN_WIPE_CLOSE;

			PnlWipe = m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_battleWipe_00");
			if(PnlWipe==0)
			{
				Debug.Log("pre_Pnl_battleWipe_00 resource none");
				yield return null;
			}

			WipeObjectList = m_uiManager.getTransform(PnlWipe).GetComponent<Art_GameObjectList>();
			if(WipeObjectList==null)
			{
				Debug.Log("pre_Pnl_battleWipe_00 GameObjectList none");
				yield return null;
			}

			bool IsWipeEnd=false;

			WipeObjectList.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play(()=>
			{
				BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.OPEN);
				m_units[GetFriendObelisk()].Show();
				IsWipeEnd =true;
			});

			while(IsWipeEnd==false)
			{
				yield return new WaitForEndOfFrame();
			}

			yield return new UnityEngine.WaitForSeconds(0.5f);

			if(action != null)
			{
				action.Invoke();
			}

			yield break;	
		}

		/// <summary>
		/// Plays tween1 of the panel kept by WipeCloseDirection. Its callback removes the panel and
		/// clears WipeObjectList, and action runs half a second after it fires.
		/// </summary>
		public override IEnumerator WipeOpenDirection(System.Action action)
		{
			m_directionState = eDIRECTIONSTATE.BOSS_SPAWN_WIPE_OPEN;

			if(WipeObjectList==null)
			{
				Debug.Log("pre_Pnl_battleWipe_00 GameObjectList none");
				yield return null;
			}

			bool IsWipeEnd=false;

			WipeObjectList.FindByName("tween1").GetComponent<Art_UIPlayTweens>().Play(()=>
			{
				m_uiManager.remove(PnlWipe);
				WipeObjectList = null;
				IsWipeEnd =true;
			});

			while(IsWipeEnd==false)
			{
				yield return new WaitForEndOfFrame();
			}

			yield return new UnityEngine.WaitForSeconds(0.5f);

			if(action != null)
			{
				action.Invoke();
			}

			yield break;	
		}

		/// <summary>
		/// Runs one step of the loading state machine per call. Each helper checks its own state
		/// and moves m_loadState on when ready. The network steps end in WAITING_RESPONSE states,
		/// which DelivaryProtocol and HandleNetworkEvent move on from. LOAD_ERROR has no case here,
		/// so a failed step stops the chain.
		/// </summary>
		protected override void LoadStageData()
		{
			switch (m_loadState)
			{
				case eSTAGELOADSTATE.WAITING_LOAD_DATA:
					CheckDataReady();
					break;
				case eSTAGELOADSTATE.WAITING_REQUEST_SERVER_CONNECT:
					CheckServerConnect();
					break;
				case eSTAGELOADSTATE.WAITING_REQUEST_JOIN_ROOM:
					CheckRequestJoinRoom();
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE:
					CreateArenaHierarchie();
					// Runs in the same pass as CreateArenaHierarchie, which registers the
					// MAINCAMERAROOT entry that this call replaces.
					LoadCameraAnimations(arenaData.boss_camera);
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_FIELD:
					CheckFieldReady(arenaData.boss_model_id);
					ArenaCameraChange(eARENACAMERAINDEX.DEFAULT);
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_ENEMY:
					// Both obelisks are spawned as BOSS lane units. The next state then polls
					// CheckObeliskReady until every enemy unit reports WAITING.
					foreach (TeamInfo team in Teams.Values)
					{
						SpawnObelisk(eLANETYPE.BOSS, team.Obelisk.NpcID);
					}

					m_loadState = eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL_LOAD;
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL_LOAD:
					CheckObeliskReady();
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL:
					CheckEnemyModelReady();
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_PLAYER:
					CreateCharacters();
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_UI:
					CreateArenaUI();

					// Once the UI exists, each obelisk's HP, buffs and state are filled from the
					// join data, and both obelisks are moved to the arena layers.
					foreach (TeamInfo team in Teams.Values)
					{
						UpdateObeliskInfo(team.Obelisk,team.Obelisk.Param);
						m_units[team.Obelisk.NpcID].SetLayerForArena(ChangeLayer.eLAYER.CUTIN,ChangeLayer.eLAYER.ENEMY);
					}
					break;
			}
		}

		/// <summary>
		/// LoadFiles returns true on every path, so this step always moves on to connecting.
		/// </summary>
		private void CheckDataReady()
		{
			if(m_loadState != eSTAGELOADSTATE.WAITING_LOAD_DATA) return;

			if(!LoadFiles())
			{
				m_loadState = eSTAGELOADSTATE.LOAD_ERROR;
				return;
			}

			m_loadState = eSTAGELOADSTATE.WAITING_REQUEST_SERVER_CONNECT;
		}

		/// <summary>
		/// Loads the stage's npc and tier CSV tables from paths built from boss_stage_id, the
		/// camera and interval groups, and colour, shake, mask and arena offsets from the scene's
		/// ArtParams object. The blue and red target offsets read here place the lane target nodes
		/// in CreateArenaHierarchie.
		/// </summary>
		private bool LoadFiles()
		{
			m_dbNpcTable = Npc.LoadFromCsv("Arena/"+NyIDParser.StageStringFromID(arenaData.boss_stage_id)+"/nt"+NyIDParser.StageStringFromID(arenaData.boss_stage_id));

			m_tierTableParamHolder = new ParamHolder<byte>();
			m_tierTableParamHolder.LoadFromCSV ("Data/", "Arena/"+NyIDParser.StageStringFromID(arenaData.boss_stage_id)+"/tt"+NyIDParser.StageStringFromID(arenaData.boss_stage_id), 0);

			LoadArenaCameraGroup(arenaData.boss_camera);


			Art_GParams artparams  = GameObject.Find ("ArtParams").GetComponent<Art_GParams> ();


			m_colorData = artparams.OtherColor;
			m_chatColorData = artparams.ChatColor;
			m_charnameColorData = artparams.CharacterNameColor;
			m_backGroundColorData=artparams.BackGroundColor;
			m_shakeData = artparams.ShakeInfo;
			m_maskData = artparams.CharacterMask;
			m_enemyMaskData = artparams.EnemyMask;

			myTeamTargetStartPos = artparams.ArenaCameraOffset_targetBlue;
			enemyTeamTargetStartPos = artparams.ArenaCameraOffset_targetRed;

			myTeamTargetArcHeight = artparams.ArenaArcHeightBlue;
			enemyTeamTargetArcHeight = artparams.ArenaArcHeightRed;

			return true;
		}

		/// <summary>
		/// The interval group id comes from the loaded camera group, so the camera group must load
		/// first.
		/// </summary>
		public void LoadArenaCameraGroup(ushort cameraGroupId)
		{
			m_cameraInfoStages = PrefabLoader.loadArenaCameraGroup(cameraGroupId);
			m_arenaIntervalGroup = PrefabLoader.loadArenaIntervalGroup(m_cameraInfoStages.arenaIntervalGroupId);
		}

		/// <summary>
		/// Builds the scene tree once: WorldRoot, the main camera group, and for each side a root
		/// per lane with a user-name root and a target node under it. It then adds the battle and
		/// damage UI panels, the effect manager and the ground UI. The Dictionary.Add calls would
		/// throw on a second run, which the state check at the top prevents.
		/// </summary>
		private void CreateArenaHierarchie()
		{
			if(m_loadState != eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE) return;

			// Existing roots are reused rather than recreated.
			if(!m_objs.ContainsKey(eGOBJID.WORLDROOT))
			{
				m_objs.Add(eGOBJID.WORLDROOT, new GameObject("WorldRoot"));
			}

			if(!m_objs.ContainsKey(eGOBJID.MAINCAMERAROOT))
			{
				m_objs.Add(eGOBJID.MAINCAMERAROOT,GameMainObject.GetInstance().MainCameraGroup);
				if(m_objs[eGOBJID.MAINCAMERAROOT]==null)
				{
					m_loadState = eSTAGELOADSTATE.LOAD_ERROR;
					return;
				}

				// The camera and interval groups are parented under the camera root so they move
				// with it.
				if(m_cameraInfoStages != null)
				{
					m_cameraInfoStages.gameObject.transform.parent = m_objs[eGOBJID.MAINCAMERAROOT].transform;
					m_arenaIntervalGroup.gameObject.transform.parent = m_objs[eGOBJID.MAINCAMERAROOT].transform;
				}
			}

			// Iterates every lane value from CENTER through BOSS in enum order. Only CENTER, LEFT
			// and RIGHT get a target offset; other lanes leave the node at the root's origin.
			for(eLANETYPE charindex = eLANETYPE.CENTER;charindex <= eLANETYPE.BOSS;charindex++)
			{
				GameObject root = new GameObject("PlayerGroupRoot" + charindex.ToString());
				root.transform.parent = m_objs[eGOBJID.WORLDROOT].transform;

				GameObject playeruserroot = new GameObject("PlayerUserNameRoot");
				playeruserroot.transform.parent = root.transform;

				GameObject playertargetnode = new GameObject("PlayerTargetNode");
				playertargetnode.transform.parent = root.transform;


				switch(charindex)
				{
				case eLANETYPE.CENTER:
					playertargetnode.transform.localPosition = myTeamTargetStartPos.center;
					break;
				case eLANETYPE.LEFT:
					playertargetnode.transform.localPosition = myTeamTargetStartPos.left;
					break;
				case eLANETYPE.RIGHT:
					playertargetnode.transform.localPosition = myTeamTargetStartPos.right;
					break;
				}
			
				PlayerRoots.Add(charindex,root);
				PlayerUserNameRoots.Add(charindex,playeruserroot);
				PlayerTargetNodes.Add(charindex,playertargetnode);
			}

			m_objs.Add(eGOBJID.ENEMYGROUPROOT,new GameObject("EnemyGroupRoot"));
			m_objs[eGOBJID.ENEMYGROUPROOT].transform.parent = m_objs[eGOBJID.WORLDROOT].transform;
			for(eLANETYPE charindex = eLANETYPE.CENTER;charindex <= eLANETYPE.BOSS;charindex++)
			{
				GameObject root = new GameObject("EnemyGroupRoot" + charindex.ToString());
				root.transform.parent = m_objs[eGOBJID.WORLDROOT].transform;
				// Turning each enemy root 180 degrees about Y maps a local offset (x, y, z) to
				// (-x, y, -z) in world space, so the same interval offsets land on the far side.
				root.transform.eulerAngles = new Vector3(0,180.0f,0);

				GameObject enemyuserroot = new GameObject("EnemyUserNameRoot");
				enemyuserroot.transform.parent = root.transform;

				GameObject enemytargetnode = new GameObject("EnemyTargetNode");
				enemytargetnode.transform.parent = root.transform;

				switch(charindex)
				{
				case eLANETYPE.CENTER:
					enemytargetnode.transform.localPosition = enemyTeamTargetStartPos.center;
					break;
				case eLANETYPE.LEFT:
					enemytargetnode.transform.localPosition = enemyTeamTargetStartPos.left;
					break;
				case eLANETYPE.RIGHT:
					enemytargetnode.transform.localPosition = enemyTeamTargetStartPos.right;
					break;
				}

				EnemyRoots.Add(charindex,root);
				EnemyUserNameRoots.Add(charindex,enemyuserroot);
				EnemyTargetNodes.Add(charindex,enemytargetnode);
			}
			m_uiids.Add(eUIID.BATTLE,m_uiManager.addPanel(UI.BATTLE.PNL_NONELAYOUT.PANEL));
			// Score groups from PlayDamageScore and the other score methods are created under the
			// m_trans[DAMAGE] transform stored here.
			m_uiids.Add(eUIID.DAMAGE,m_uiManager.addEmptyGroup(UI.BATTLE.PNL_NONELAYOUT.GRP_DAMAGES,m_uiManager.getTransform (m_uiids[eUIID.BATTLE])));
			m_trans[eTRANSID.DAMAGE]=m_uiManager.getTransform(m_uiids[eUIID.DAMAGE]);


			HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this,false,false,null));

			m_effectManager = new EffectManager(m_objs[eGOBJID.WORLDROOT].transform);

			groundUIController = new ArenaGroundUIController();
			groundUIController.Initialize(m_objs[eGOBJID.WORLDROOT].transform);

			m_loadState=eSTAGELOADSTATE.WAITING_LOAD_FIELD;
		}

		private void CheckObeliskReady()
		{
			if(m_loadState != eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL_LOAD) return;
			
			if(!CreateObelisk()) return;
			
			m_loadState=eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL;
		}

		/// <summary>
		/// Returns false while any enemy unit has not reached WAITING, so CheckObeliskReady retries
		/// on the next call. Boss units already in m_enemyGroupList are skipped, which keeps a
		/// retry from adding or placing them twice. Each obelisk goes under its own side's BOSS
		/// root at interval 0's obelisk position.
		/// </summary>
		private bool CreateObelisk()
		{
			foreach(UnitModel enemy in m_enemyUnits)
			{
				if(enemy==null) continue;
				if(enemy.State == eUNITSTATE.WAITING)
				{
					if(enemy.Param.NpcType != eNPCTYPE.BOSS) continue;
					if(m_enemyGroupList.Exists(tmp => tmp.LocalNpcID == enemy.LocalNpcID)) continue;

					m_enemyGroupList.Add(enemy);

					if(Teams[myTeam].Obelisk.NpcID == enemy.LocalNpcID)
					{
						enemy.UnitObject.transform.parent = PlayerRoots[eLANETYPE.BOSS].transform;
					}
					else
					{
						enemy.UnitObject.transform.parent = EnemyRoots[eLANETYPE.BOSS].transform;
					}

					// The Vector4-to-Vector3 cast drops w, which the next line uses as the yaw in
					// degrees.
					enemy.UnitObject.transform.localPosition = (Vector3)m_arenaIntervalGroup.intervals[0].obelisk;
					enemy.UnitObject.transform.localRotation = Quaternion.Euler(new Vector3(0.0f,m_arenaIntervalGroup.intervals[0].obelisk.w,0.0f));
				}
				else
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Opens the socket with the address, port and lane from the stage args. From
		/// WAITING_RESPONSE_SERVER_CONNECT, the RECONNECT_RESPONSE network event moves loading on
		/// to the join request.
		/// </summary>
		private void CheckServerConnect()
		{
			if(m_loadState != eSTAGELOADSTATE.WAITING_REQUEST_SERVER_CONNECT) return;

			m_serverInfo = new ServerInfo(m_args.m_ipaddress,m_args.m_port,m_args.m_lane);
			if(!m_pear.Conenct(m_serverInfo.m_ipaddress,m_serverInfo.m_port,m_serverInfo.m_timeout))
			{
				TriLogger.Log("connect error");
				m_loadState = eSTAGELOADSTATE.LOAD_ERROR;
				return;
			}

			m_loadState = eSTAGELOADSTATE.WAITING_RESPONSE_SERVER_CONNECT;

			return;
		}

		/// <summary>
		/// Sends a rejoin when the args say a battle is in progress, otherwise a fresh join. Both
		/// carry the user's friend code and arena group id, and the reply arrives in
		/// DelivaryProtocol.
		/// </summary>
		private void CheckRequestJoinRoom()
		{
			if(m_loadState != eSTAGELOADSTATE.WAITING_REQUEST_JOIN_ROOM)return;

			if(!m_pear.IsSend)
			{
				TriLogger.Log("connection error");
				m_loadState = eSTAGELOADSTATE.LOAD_ERROR;
				return;
			}

			TriLogger.Log("request:"+m_args.m_arenaGroupId);

			if(m_args.m_isBattleProgress)
			{
				ProtocolArenaRequestRejoinRoom protocol = new ProtocolArenaRequestRejoinRoom();
				protocol.friendCode = G.UserInfo.FriendCode;
				protocol.groupId = (uint)m_args.m_arenaGroupId;
				m_pear.Send(protocol);
			}
			else
			{
				ProtocolArenaRequestJoinRoom protocol = new ProtocolArenaRequestJoinRoom();
				protocol.friendCode = G.UserInfo.FriendCode;
				protocol.groupId = (uint)m_args.m_arenaGroupId;
				m_pear.Send(protocol);
			}

			m_loadState = eSTAGELOADSTATE.WAITING_RESPONSE_JOIN_ROOM;
		}

		/// <summary>
		/// Waits until every team's characters are standing by, then places each team on its own
		/// roots. The name plates each team returns are kept per team; SetWinLose later destroys
		/// the enemy's.
		/// </summary>
		private void CreateCharacters()
		{
			if(m_loadState != eSTAGELOADSTATE.WAITING_LOAD_PLAYER) return;
			foreach(TeamInfo team in Teams.Values)
			{	
				if(!team.IsStandbyArenaCharacters())
				{
					return;
				}
			}

			foreach(KeyValuePair<eTEAM,TeamInfo> info in Teams)
			{
				Dictionary<eLANETYPE,UserNamePlate> plate = info.Value.SetArenaPosition(info.Key == myTeam ? PlayerRoots : EnemyRoots,
																						info.Key == myTeam ? PlayerUserNameRoots : EnemyUserNameRoots,
																						m_arenaIntervalGroup,
																						info.Key == myTeam);

				UserNamePlates.Add(info.Key,plate);
			}
			m_loadState = eSTAGELOADSTATE.WAITING_LOAD_UI;
		}

		/// <summary>
		/// Creates the battle UI controllers in one pass and ends loading with LOAD_COMPLETE, which
		/// is what lets HandleMessageEvent start handling messages. Command input is bound to
		/// OnPushCommand and OnPushCommandDecided, and target selection to OnChangeTarget. One
		/// faint ball controller is made per obelisk for DropFaintBallsForArena.
		/// </summary>
		private void CreateArenaUI()
		{
			m_uiids.Add(eUIID.STARTBOSSWAIT,m_uiManager.addPanel(UI.BATTLE.PNL_STARTBOSSWAIT.PANEL));
			ActiveBossWaitUI(false);

			m_regionBreakDropController=new RegionBreakDropController();
			m_faintBallController = new FaintBallController();
			
			m_LeadLog = new LeadLogController();
			BattleHeader = new BattleHeaderController();
			BattleHeader.Initialize(m_CurrentTurnInfo.m_CurrentTurn,LimitTurn,0,0,0);
			BattleHeader.SetBattleHeader(BattleHeaderComponent.eHeaderType.PVP);

			BattleFooter = new BattleFooterController();
			BattleFooter.Initialize(LANRIVEX.Controller.BattleFooterController.eCOSTTYPE.ARENA);
			BattleFooter.AutoDisable();

			ArenaObeliskHpBuff = new ArenaObeliskHpBuffController();
			ArenaObeliskHpBuff.Initialize();

			foreach(TeamInfo team in Teams.Values)
			{
				foreach(PlayerController controller in team.Members.Values)
				{
					// Every member starts with a cost of 3; UpdatePlayerInfo replaces it with the
					// server's value at each turn update.
					controller.NowCost = 3;
				}
			}



			PlayerHpBuffGauge = new PlayerHpBuffGaugeController();

			foreach(eTEAM teamID in Teams.Keys)
			{
				foreach(PlayerController controller in Teams[teamID].Members.Values)
				{
					// Local members get UI lanes relative to the local player's lane; enemy
					// members are all initialised from CENTER.
					if(myTeam == teamID)
					{
						controller.InitializeUILane(Teams[myTeam].Mine.userinfo.lane);
					}
					else
					{
						controller.InitializeUILane(eLANETYPE.CENTER);
					}
				}
				PlayerHpBuffGauge.Initialize(Teams[teamID].Members);
			}

			BattleHeader.AddBattleStatus(GetMyTeam().Members);
			BattleHeader.BattleStatus.AddEnemyStatus(GetEnemyTeam().Members);

			ArenaFaintBallController = new Dictionary <byte,FaintBallController>();
			foreach(TeamInfo team in Teams.Values)
			{
				FaintBallController controller = new FaintBallController();
				controller.MakeFaintBalls();
				ArenaFaintBallController.Add(team.Obelisk.NpcID,controller);
			}

			PnlCutin = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_comboCharacter");
			Transform tranform = m_uiManager.getTransform(PnlCutin);
			component = tranform.gameObject.AddComponent<BattleCutinComponent>();

			m_enemies.CreateTargetSelect(new OnChangeTarget(OnChangeTarget));
			// Friendly target lines end at the lane target nodes, enemy lines at the enemy lane
			// roots.
			TargetLine.AddTargetLine(PlayerTargetNodes);

			TargetLine.AddEnemyTargetLine(EnemyRoots);

			
			CommandInput  = new CommandInputController();
			CommandInput.Initialize(Teams[myTeam].Mine,OnPushCommand,OnPushCommandDecided);
			CommandInput.ResetExchange();
			CommandInput.SetExchangeFront(GetMyTeam().GetMyFrontClassCode());

			ArenaEnemyCommandSelect = new ArenaEnemyCommandSelectController();
			ArenaEnemyCommandSelect.Initialize();


			arenaSubCamera = new ArenaSubCameraController();
			arenaSubCamera.Initialize(m_objs[eGOBJID.WORLDROOT].transform);
			
			ArenaSurvive = new ArenaSurviveController();
			ArenaSurvive.Initialize();

			

			// Ground markers follow only the local player's own characters.
			foreach(PlayerModel model in GetMyPlayerController().characters.Values)
			{
				groundUIController.SetPosition(model.Param.ClassCode,model.UnitObject);
			}
			groundUIController.SetActiveParty(false);




			m_raidBattleChat  = new RaidBattleChatController();
			m_raidBattleChat.Initialize();

            
            // The chat connect request is sent only when the stage args ask for it. The chat task
            // is then switched to battle mode, the battle tab and the PvP preset.
            if(m_args.m_isTryChatConnect)G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_ChatConnect);

			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_SetBattleChatMode);
			G.taskScheduler.PostMessage(TaskType.ChatTask, ChatTask.MessageID_ChangeChatTab, eCHAT_MESSAGE_TYPE.BATTLE);

			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_ChangePresetChatMode, ePRESETTYPE.PVP);
			m_loadState = eSTAGELOADSTATE.LOAD_COMPLETE;
		}

		/// <summary>
		/// Builds both teams from the join or rejoin reply and works out which one is local. If
		/// both teams report IsMyTeam, the second check wins and B becomes local. The local
		/// player's skills come from the command info, and the damage info seeds arenaNextTurnInfo,
		/// which UpdateNextTurnInfo and the force-update methods read.
		/// </summary>
		private void ReadJoinProtocol(ProtocolTeam teamA,ProtocolTeam teamB,ProtocolCommandInfo command,ProtocolDamageInfoArena damage)
		{
			Teams = new Dictionary<eTEAM, TeamInfo>();

			Teams.Add(eTEAM.A,new TeamInfo(teamA));
			Teams.Add(eTEAM.B,new TeamInfo(teamB));
			
			//初期化
			if(Teams[eTEAM.A].IsMyTeam())
			{
				myTeam = eTEAM.A;
				enemyTeam = eTEAM.B;
			}
			if(Teams[eTEAM.B].IsMyTeam())
			{
				myTeam = eTEAM.B;
				enemyTeam = eTEAM.A;
			}

			if(myTeam==eTEAM.NONE)
			{
				m_loadState=eSTAGELOADSTATE.LOAD_ERROR;
			}

			Teams[myTeam].Mine.setSkills(command);

			TriLogger.Log("--- myTeam:"+myTeam);
			foreach(KeyValuePair<eTEAM,TeamInfo> info in Teams)
			{
				TriLogger.Log("--- "+info.Key+":"+info.Value.ToString());
			}
			arenaNextTurnInfo = new ArenaNextTurnInfo(damage);
		}

		/// <summary>
		/// Join and rejoin replies carry the same four parts and share ReadJoinProtocol.
		/// </summary>
		private void ReadResponseJoinRoom(ProtocolArenaResponseJoinRoom protocol)
		{
			ReadJoinProtocol(protocol.teamA,protocol.teamB,protocol.commandInfo,protocol.damageInfo);

		}

		private void ReadResponseRejoinRoom(ProtocolArenaResponseRejoinRoom protocol)
		{
			ReadJoinProtocol(protocol.teamA,protocol.teamB,protocol.commandInfo,protocol.damageInfo);
		}

		/// <summary>
		/// Reports a combo formation when the given obelisk is faint and the server's chosen skills
		/// for all three lanes share SLASH, SPEAR or SMASH. DelivaryProtocol passes in the opposing
		/// team's obelisk, so each side's formation depends on the other side being faint.
		/// </summary>
		private bool IsFormationPrivaVanCombo(byte Obelisk,ProtocolTeamTurnEnd info)
		{
			if (m_units[Obelisk].IsFaint())
			{
				Tables.Skill center = new Skill(info.targetAndSkills.center.skill.masterSkillId);
				Tables.Skill left = new Skill(info.targetAndSkills.left.skill.masterSkillId);
				Tables.Skill right = new Skill(info.targetAndSkills.right.skill.masterSkillId);
				
				if (
					(center.SameMark == eMARKCATEGORY.SLASH && left.SameMark == eMARKCATEGORY.SLASH && right.SameMark == eMARKCATEGORY.SLASH) ||
					(center.SameMark == eMARKCATEGORY.SPEAR && left.SameMark == eMARKCATEGORY.SPEAR && right.SameMark == eMARKCATEGORY.SPEAR) ||
					(center.SameMark == eMARKCATEGORY.SMASH && left.SameMark == eMARKCATEGORY.SMASH && right.SameMark == eMARKCATEGORY.SMASH)
				)
				{
					return true;
				}
				
			}
			return false;
		}


		/// <summary>
		/// Handles every protocol the arena server pushes. Most cases return early unless the stage
		/// is PLAYING, and most also check m_stageState &gt;= WAITING_FOR_RESULT. That check relies
		/// on the eSTAGESTATE order putting the result and later states at or after
		/// WAITING_FOR_RESULT. Handlers mostly store data and set a received flag or
		/// PhaseTransition; the phase controller and OnLateUpdateEvent act on these later.
		/// </summary>
		private void DelivaryProtocol(ushort protocolid,byte[] data)
		{
			TriLogger.LogW("Received:"+protocolid+","+data);

			switch(protocolid)
			{
			case (ushort)ARENA_PROTOCOLID.RESPONSE_JOIN_ROOM:
				// A join reply moves loading on unless ReadJoinProtocol flagged LOAD_ERROR.
				if(m_stageState >= eSTAGESTATE.WAITING_FOR_RESULT) return;
				ProtocolArenaResponseJoinRoom protocol = new ProtocolArenaResponseJoinRoom(data);
				ReadResponseJoinRoom(protocol);
				m_CurrentTurnInfo.Initialize(protocol);

				if(m_loadState == eSTAGELOADSTATE.LOAD_ERROR) return;
				m_loadState = eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE;
				break;
			case (ushort)ARENA_PROTOCOLID.PUSH_FIRSTTURN_START:
				// Ignored while the stage state is NONE, which covers the opening scene. Otherwise
				// both teams' turn-start data is applied.
				if(m_stageState == eSTAGESTATE.NONE) return;
				if(m_stageState >= eSTAGESTATE.WAITING_FOR_RESULT) return;

				ProtocolArenaPushFirstTurnStart pfirstprotocol = new ProtocolArenaPushFirstTurnStart(data);
				Dictionary<eTEAM,ProtocolTeamTurnStart> firstteams = new Dictionary<eTEAM, ProtocolTeamTurnStart>();
				firstteams.Add(eTEAM.A,pfirstprotocol.teamA);
				firstteams.Add(eTEAM.B,pfirstprotocol.teamB);

				Teams[myTeam].UpdateTurnStart(firstteams[myTeam]);
				Teams[enemyTeam].UpdateTurnStart(firstteams[enemyTeam]);

				// If the first-ready signal has not gone out yet, the task drops to the waiting
				// screen and marks the signal as sent. The stage then continues from
				// WAITING_FOR_NEXT_TURN instead of the first-turn branch.
				if(m_CurrentTurnInfo.m_IsFirstTurn && !m_CurrentTurnInfo.m_IsSendFirstReady)
				{
					SetWaiting();
					m_stageState = eSTAGESTATE.WAITING_FOR_NEXT_TURN;
					m_CurrentTurnInfo.m_IsSendFirstReady=true;
				}
				m_CurrentTurnInfo.m_IsPushFirstTurnStartReceive = true;
				break;

			case (ushort)ARENA_PROTOCOLID.PUSH_TURN_START:
				// Turn starts are applied only while PLAYING. UpdateNextTurnInfo clears the
				// received flag again.
				if(m_stageState != eSTAGESTATE.PLAYING) return;
				if(m_stageState >= eSTAGESTATE.WAITING_FOR_RESULT) return;
				ProtocolArenaPushTurnStart pstartprotocol = new ProtocolArenaPushTurnStart(data);
				Dictionary<eTEAM,ProtocolTeamTurnStart> startteams = new Dictionary<eTEAM, ProtocolTeamTurnStart>();
				startteams.Add(eTEAM.A,pstartprotocol.teamA);
				startteams.Add(eTEAM.B,pstartprotocol.teamB);

				Teams[myTeam].UpdateTurnStart(startteams[myTeam]);
				Teams[enemyTeam].UpdateTurnStart(startteams[enemyTeam]);

				m_CurrentTurnInfo.m_IsPushTurnStartReceive = true;
				break;
			case (ushort)ARENA_PROTOCOLID.PUSH_RESERVED_TARGET:
				if(m_stageState != eSTAGESTATE.PLAYING) return;
				if(m_stageState >= eSTAGESTATE.WAITING_FOR_RESULT) return;

				ProtocolArenaPushReservedTarget rtargetprotocol = new ProtocolArenaPushReservedTarget(data);
				
				// A friendly move shifts that lane's target marker, and a target line is drawn
				// only for friends other than the local player. An enemy move only updates the
				// enemy line.
				if(Teams[myTeam].IsMyTeamMember(rtargetprotocol.fromLocalNpcId))
				{
					m_enemies.ChangeTarget(GetPlayerController(rtargetprotocol.fromLocalNpcId).userinfo.uilane,GetPlayerController(rtargetprotocol.fromLocalNpcId).m_target,rtargetprotocol.toLocalNpcId);
					if(GetPlayerController(rtargetprotocol.fromLocalNpcId).userinfo.isMine==false)
					{
						TargetLine.SetNode(GetPlayerController(rtargetprotocol.fromLocalNpcId).userinfo.lane,TargetLineComponent.eObject.END,m_units[rtargetprotocol.toLocalNpcId].GetNodeTransform(eMODELNODES.BODY).gameObject);
						TargetLine.SetActive(GetPlayerController(rtargetprotocol.fromLocalNpcId).userinfo.lane,true);
					}
				}
				else
				{
					TargetLine.SetEnemyNode(GetPlayerController(rtargetprotocol.fromLocalNpcId).userinfo.lane,TargetLineComponent.eObject.END,m_units[rtargetprotocol.toLocalNpcId].GetNodeTransform(eMODELNODES.BODY).gameObject);
					TargetLine.SetEnemyActive(GetPlayerController(rtargetprotocol.fromLocalNpcId).userinfo.lane,true);
				}

				// The controller's target is updated for both sides after the lines are drawn.
				GetPlayerController(rtargetprotocol.fromLocalNpcId).setTarget(rtargetprotocol.toLocalNpcId);
				break;
			case (ushort)ARENA_PROTOCOLID.PUSH_DECIDED_TARGET:
				if(m_stageState != eSTAGESTATE.PLAYING) return;
				if(m_stageState >= eSTAGESTATE.WAITING_FOR_RESULT) return;

				ProtocolArenaPushDecidedTarget dtargetprotocol = new ProtocolArenaPushDecidedTarget(data);
				
				if(Teams[myTeam].IsMyTeamMember(dtargetprotocol.fromLocalNpcId))
				{
					// Only friendly decisions lock the marker on the target select.
					m_enemies.FixedTarget(GetPlayerController(dtargetprotocol.fromLocalNpcId).userinfo.uilane,dtargetprotocol.toLocalNpcId);
				}

				GetPlayerController(dtargetprotocol.fromLocalNpcId).setTarget(dtargetprotocol.toLocalNpcId);
				break;
			case (ushort)ARENA_PROTOCOLID.PUSH_RESERVED_COMMANDS:
				if(m_stageState != eSTAGESTATE.PLAYING) return;
				if(m_stageState >= eSTAGESTATE.WAITING_FOR_RESULT) return;

				ProtocolArenaPushReservedCommands rcmdprotocol = new ProtocolArenaPushReservedCommands(data);

				// Reservations are stored per UI lane, a later one replacing the earlier. Friends
				// update the command buttons, while enemies reveal the skill on the enemy select
				// panel.
				foreach(ProtocolCharacterSkill info in rcmdprotocol.commands.characterSkills)
				{
					PlayerController controller = GetPlayerController(info.localNpcId);
					TriLogger.Log("key:"+info.localNpcId+","+controller.userinfo.uilane+","+info.skill.masterSkillId);
					if (Teams[myTeam].IsMyTeamMember(info.localNpcId))
					{
						PlayerSkill skill = new PlayerSkill(info.skill.masterSkillId,info.skill.masterItemId,info.skill.itemLevel,info.skill.evolutionStage,info.skill.skillLevel);
						CommandInput.ReserveButton(controller.userinfo.uilane,skill);

						if(!m_CurrentTurnInfo.ReservedCommands.ContainsKey(controller.userinfo.uilane))
						{
							m_CurrentTurnInfo.ReservedCommands.Add(controller.userinfo.uilane,skill);
						}
						else
						{
							m_CurrentTurnInfo.ReservedCommands[controller.userinfo.uilane] = skill;
						}
					}
					else
					{
						PlayerSkill skill = new PlayerSkill(info.skill.masterSkillId,info.skill.masterItemId,info.skill.itemLevel,info.skill.evolutionStage,info.skill.skillLevel);
						ArenaEnemyCommandSelect.OpenSkill(controller.userinfo.uilane,skill);

						if(!m_CurrentTurnInfo.EnemyReservedCommands.ContainsKey(controller.userinfo.uilane))
						{
							m_CurrentTurnInfo.EnemyReservedCommands.Add(controller.userinfo.uilane,skill);
						}
						else
						{
							m_CurrentTurnInfo.EnemyReservedCommands[controller.userinfo.uilane] = skill;
						}
					}
				}
				break;
			case (ushort)ARENA_PROTOCOLID.PUSH_DECIDED_COMMANDS:
				if(m_stageState != eSTAGESTATE.PLAYING) return;
				if(m_stageState >= eSTAGESTATE.WAITING_FOR_RESULT) return;

				ProtocolArenaPushDecidedCommands dcmdprotocol = new ProtocolArenaPushDecidedCommands(data);

				foreach(ProtocolCharacterSkill info in dcmdprotocol.commands.characterSkills)
				{
					PlayerController controller = GetPlayerController(info.localNpcId);
					TriLogger.Log("key:"+info.localNpcId+","+controller.userinfo.uilane+","+info.skill.masterSkillId);

					if (Teams[myTeam].IsMyTeamMember(info.localNpcId))
					{
						CommandInput.DecidedButton(controller.userinfo.uilane);
					}
					else
					{
						ArenaEnemyCommandSelect.DecidedSkill(controller.userinfo.uilane);
					}

					// The decided skill becomes the character's m_NowSkill, which StartCutin and
					// the playback read.
					controller.characters[info.localNpcId].m_NowSkill = new PlayerSkill(info.skill.masterSkillId,info.skill.masterItemId,info.skill.itemLevel,info.skill.evolutionStage,info.skill.skillLevel);
				
				}

				break;
			// Marks the turn's final commands. On the CENTER lane, a position of 0 goes to
			// DecidedNormalAttackSkill; every other case reserves and decides the lane's button.
			case ((ushort)ARENA_PROTOCOLID.PUSH_COMMAND_DECIDED):
				if(m_stageState != eSTAGESTATE.PLAYING) return;
				if(m_stageState >= eSTAGESTATE.WAITING_FOR_RESULT) return;

				ProtocolArenaPushCommandDecided dpushcmdprotocol = new ProtocolArenaPushCommandDecided(data);

				foreach(ProtocolCharacterSkill info in dpushcmdprotocol.commands.characterSkills)
				{
					PlayerController controller = GetPlayerController(info.localNpcId);

					if (Teams[myTeam].IsMyTeamMember(info.localNpcId))
					{
						// Applies a server-decided choice for the local player while the local
						// button is not yet DECIDED: the client reserves it, sets the current
						// skill, spends the cost on the footer and locks the button.
						if(controller.userinfo.isMine && dpushcmdprotocol.position != 0)
						{
							if (
								(m_CurrentTurnInfo.m_SkillButtonState != eSKILLBUTTONSTATE.DECIDED)
							)
							{
								controller.ReservedCommand(dpushcmdprotocol.localNpcId, (Damage.eSKILL_POSITION)dpushcmdprotocol.position);


								controller.characters[dpushcmdprotocol.localNpcId].m_NowSkill = controller.getSkill(dpushcmdprotocol.localNpcId , (Damage.eSKILL_POSITION)dpushcmdprotocol.position);

								BattleFooter.UseCost(controller.NowCost , controller.characters[dpushcmdprotocol.localNpcId].m_NowSkill.skillParam.skill_cost);

								m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.DECIDED;

								CommandInput.ReserveButton(dpushcmdprotocol.localNpcId, (Damage.eSKILL_POSITION)dpushcmdprotocol.position);
							}
						}

						if(controller.userinfo.uilane == eUILANE.CENTER && dpushcmdprotocol.position == 0)
						{
							CommandInput.DecidedNormalAttackSkill(new PlayerSkill(
								info.skill.masterSkillId,
								info.skill.masterItemId,
								info.skill.itemLevel,
								info.skill.evolutionStage,
								info.skill.skillLevel
							));

						}
						else
						{
							CommandInput.ReserveButton(controller.userinfo.uilane,new PlayerSkill(
								info.skill.masterSkillId,
								info.skill.masterItemId,
								info.skill.itemLevel,
								info.skill.evolutionStage,
								info.skill.skillLevel
							));


							CommandInput.DecidedButton(controller.userinfo.uilane);
						}

						// Dictionary.Add throws on a repeated npc id. UpdateNextTurnInfo recreates
						// these dictionaries each turn, so each caster can appear once per turn.
						m_CurrentTurnInfo.DecidedCommands.Add(info.localNpcId,info.skill);
					}
					else
					{
						ArenaEnemyCommandSelect.OpenSkill(controller.userinfo.uilane,new PlayerSkill(
							info.skill.masterSkillId,
							info.skill.masterItemId,
							info.skill.itemLevel,
							info.skill.evolutionStage,
							info.skill.skillLevel
						));
						ArenaEnemyCommandSelect.DecidedSkill(controller.userinfo.uilane);

						m_CurrentTurnInfo.EnemyDecidedCommands.Add(info.localNpcId,info.skill);
					}

					controller.characters[info.localNpcId].m_NowSkill = new PlayerSkill(
						info.skill.masterSkillId,
						info.skill.masterItemId,
						info.skill.itemLevel,
						info.skill.evolutionStage,
						info.skill.skillLevel
					);
				}
				// Tells the phase controller to move from command input to the cut-in.
				m_CurrentTurnInfo.PhaseTransition = ePHASE_TRANSITION.COMMAND_TO_CUTIN;
				break;
			case (ushort)ARENA_PROTOCOLID.PUSH_TURN_END:
				if(m_stageState != eSTAGESTATE.PLAYING) return;
				if(m_stageState >= eSTAGESTATE.WAITING_FOR_RESULT) return;
				// Stores the turn's damage results, per-lane targets, bets, combo flags and the
				// obelisks that became faint. Playback later reads all of these through
				// CommandExec and the other overrides.
				ProtocolArenaPushTurnEnd tprotocol = new ProtocolArenaPushTurnEnd(data);
				arenaDamageInfo = new ArenaDamageInfo(tprotocol.damageInfo,false);

				Dictionary<eTEAM,ProtocolTeamTurnEnd> turnteams = new Dictionary<eTEAM, ProtocolTeamTurnEnd>();
				turnteams.Add(eTEAM.A,tprotocol.teamA);
				turnteams.Add(eTEAM.B,tprotocol.teamB);

				// Server targets overwrite each lane's target for both sides, so playback uses the
				// server's final choice.
				GetPlayerFromLane(eLANETYPE.CENTER).setTarget(turnteams[myTeam].targetAndSkills.center.target);
				GetPlayerFromLane(eLANETYPE.LEFT).setTarget(turnteams[myTeam].targetAndSkills.left.target);
				GetPlayerFromLane(eLANETYPE.RIGHT).setTarget(turnteams[myTeam].targetAndSkills.right.target);
				m_CurrentTurnInfo.CurrentBets = new Dictionary<eLANETYPE, List<eLANETYPE>>(turnteams[myTeam].betInfo.bets);


				GetEnemyPlayerFromLane(eLANETYPE.CENTER).setTarget(turnteams[enemyTeam].targetAndSkills.center.target);
				GetEnemyPlayerFromLane(eLANETYPE.LEFT).setTarget(turnteams[enemyTeam].targetAndSkills.left.target);
				GetEnemyPlayerFromLane(eLANETYPE.RIGHT).setTarget(turnteams[enemyTeam].targetAndSkills.right.target);

				m_CurrentTurnInfo.EnemyBets = new Dictionary<eLANETYPE, List<eLANETYPE>>(turnteams[enemyTeam].betInfo.bets);


				// Each team's formation is checked against the other team's obelisk.
				m_CurrentTurnInfo.IsPrivaVanCombo = new Dictionary<eTEAM, bool>();
				m_CurrentTurnInfo.IsPrivaVanCombo.Add(myTeam,IsFormationPrivaVanCombo(GetEnemyObelisk(),turnteams[myTeam]));
				m_CurrentTurnInfo.IsPrivaVanCombo.Add(enemyTeam,IsFormationPrivaVanCombo(GetFriendObelisk(),turnteams[enemyTeam]));

				// For each command, every character of the caster gets Bet with the number of
				// entries in the bet list for its lane. For example, a LEFT caster whose list
				// holds CENTER and RIGHT bets 2. An empty list skips the caster, and a caster with
				// two commands bets twice.
				foreach(List<Command> commands in arenaDamageInfo.arenaCommands.Values)
				{
					foreach(Command command in commands)
					{
						
						PlayerController controller = GetPlayerController(command.m_casterid);
                        byte addbet = 0;
                        if(Teams[myTeam].IsMyTeamMember(command.m_casterid))
                        {
                            addbet = (byte)m_CurrentTurnInfo.CurrentBets[controller.userinfo.lane].Count;
                        }
                        else
                        {
							addbet = (byte)m_CurrentTurnInfo.EnemyBets[controller.userinfo.lane].Count;
                        }
                        
                        if(addbet <= 0) continue;

                        foreach(PlayerModel model in controller.characters.Values)
                        {
                            model.Bet(addbet);
                        }
					}
				}

				// Lists the obelisk of each team whose turn-end data reports a faint.
				Dictionary <eTEAM,bool> isFaints = new Dictionary<eTEAM, bool>();
				isFaints.Add(eTEAM.A,tprotocol.teamA.isFaintOccurred);
				isFaints.Add(eTEAM.B,tprotocol.teamB.isFaintOccurred);

				arenaFaints = new List<byte>();

				if(isFaints[myTeam])
				{			
					arenaFaints.Add(Teams[myTeam].Obelisk.NpcID);
				}

				if(isFaints[enemyTeam])
				{
					arenaFaints.Add(Teams[enemyTeam].Obelisk.NpcID);
				}
				

				// UpdateNextTurnInfo clears this flag for the next turn.
				m_CurrentTurnInfo.m_IsPushTurnEndReceive = true;
				break;
			// Replaces arenaNextTurnInfo and raises the flag that the WAITING_FOR_NEXT_TURN case
			// in OnLateUpdateEvent waits for.
			case (ushort)ARENA_PROTOCOLID.PUSH_NEXT_TURN:
				if(m_stageState == eSTAGESTATE.NONE) return;
				if(m_stageState >= eSTAGESTATE.WAITING_FOR_RESULT) return;

				ProtocolArenaPushNextTurn ntprotocol = new ProtocolArenaPushNextTurn(data);
				arenaNextTurnInfo = new ArenaNextTurnInfo(ntprotocol);
				m_CurrentTurnInfo.m_IsPushNextTurnReceive = true;
				break;
			// The battle result is accepted in any state before WAITING_FOR_RESULT, not only
			// PLAYING. m_IsPushGameEndReceive then makes the waiting state show the result dialog,
			// and it stops later finish-turn-end, giveup and reward-gist pushes.
			case (ushort)ARENA_PROTOCOLID.PUSH_BATTLE_END:
				if(m_stageState >= eSTAGESTATE.WAITING_FOR_RESULT) return;

				ProtocolArenaPushBattleEnd gprotocol = new ProtocolArenaPushBattleEnd(data);

				if(gprotocol.win )
				{
					m_stageResult = eSTAGERESULT.WIN;
				}
				else
				{
					m_stageResult = eSTAGERESULT.LOSE;
				}

				ArenaResultResponse response = gprotocol.Response;
				
				Dictionary <eTEAM,ProtocolTeamBattleEnd> teams = new Dictionary<eTEAM, ProtocolTeamBattleEnd>();
				teams.Add(eTEAM.A,gprotocol.teamA);
				teams.Add(eTEAM.B,gprotocol.teamB);

                // Cleared mission ids are forwarded to the mission clear task for notification.
                G.taskScheduler.SendMessage(TaskType.MissionClearTask, MissionClearTask.MessageID_AddClearedMissionIdsForNotification, response.Notifications);

				// arenaResult always takes the local team's data first, whichever of A or B that
				// team is.
				arenaResult = new ArenaResultData(response.Value,teams[myTeam],teams[enemyTeam]);


				m_IsPushGameEndReceive = true;
				break;
			case (ushort)ARENA_PROTOCOLID.RESPONSE_BET:
				if(m_stageState != eSTAGESTATE.PLAYING) return;
				if(m_stageState >= eSTAGESTATE.WAITING_FOR_RESULT) return;
				ProtocolArenaResponseBet rbetprotocol = new ProtocolArenaResponseBet(data);
				// The bet reply goes to the local player's controller with the lane the server
				// echoes and its success flag.
				GetMyPlayerController().ResponseBet((eLANETYPE)rbetprotocol.lane,rbetprotocol.success);
				break;
			case (ushort)ARENA_PROTOCOLID.PUSH_BET:
				if(m_stageState != eSTAGESTATE.PLAYING) return;
				if(m_stageState >= eSTAGESTATE.WAITING_FOR_RESULT) return;
				ProtocolArenaPushBet pbetprotocol = new ProtocolArenaPushBet(data);

				// A bet from the local lane to itself is skipped here.
				if(pbetprotocol.fromLane==(byte)GetMyPlayerController().userinfo.lane&&pbetprotocol.toLane==(byte)GetMyPlayerController().userinfo.lane)
				{
					TriLogger.LogW("mine bet !!!");
					return;
				}

				// Any other bet is shown from the betting lane to the bet-on lane on the command
				// panel, and then all bet counts are refreshed.
				CommandInput.ToBet(GetPlayerFromLane((eLANETYPE)pbetprotocol.fromLane).userinfo.uilane,GetPlayerFromLane((eLANETYPE)pbetprotocol.toLane).userinfo.uilane);
				CommandInput.UpdateBet(pbetprotocol.betInfo.bets);
				break;
			case (ushort)ARENA_PROTOCOLID.PUSH_SHUFFLE:
				if(m_stageState != eSTAGESTATE.PLAYING) return;
				if(m_stageState >= eSTAGESTATE.WAITING_FOR_RESULT) return;

				ProtocolArenaPushShuffle shuffle = new ProtocolArenaPushShuffle(data);
				
				// A shuffle closes the shuffling player's skill display on the matching panel.
				if(Teams[myTeam].IsMyTeamMember(shuffle.localNpcId))
				{
					CommandInput.CloseSkill(GetPlayerController(shuffle.localNpcId).userinfo.uilane);
				}
				else
				{
					ArenaEnemyCommandSelect.CloseSkill(GetPlayerController(shuffle.localNpcId).userinfo.uilane);
				}
				break;

 			case (ushort)ARENA_PROTOCOLID.PUSH_CHAT:
            	// Chat is accepted in any stage state except NONE. It is handed to
            	// HandleMessageEvent through the scheduler.
            	if(m_stageState == eSTAGESTATE.NONE) return;

 				ProtocolArenaPushChat chat = new ProtocolArenaPushChat(data);

                G.taskScheduler.PostMessage(TaskType.StageTask, MessageID_ReceiveBattleChat, new ReceiveChatMessageArgument(chat.lane, chat.message, chat.time));

				break;
			
			case (ushort)ARENA_PROTOCOLID.PUSH_FINISH_TURN_END:
				// Ignored once the battle end has arrived; otherwise the phase controller moves
				// from target to command.
				if(m_IsPushGameEndReceive)return;

				if(m_stageState != eSTAGESTATE.PLAYING) return;
				if(m_stageState >= eSTAGESTATE.WAITING_FOR_RESULT) return;



				m_CurrentTurnInfo.PhaseTransition = ePHASE_TRANSITION.TARGET_TO_COMMAND;
				break;

			case (ushort)ARENA_PROTOCOLID.RESPONSE_REJOIN_ROOM:
				// During loading, a rejoin reply is handled like a join reply. While the running
				// stage waits for a rejoin, it only returns the stage to WAITING_FOR_NEXT_TURN. In
				// any other state it is ignored.
				if(m_loadState == eSTAGELOADSTATE.WAITING_RESPONSE_JOIN_ROOM)
				{
					ProtocolArenaResponseRejoinRoom rejoin = new ProtocolArenaResponseRejoinRoom(data);
					ReadResponseRejoinRoom(rejoin);
					m_CurrentTurnInfo.Initialize(rejoin);

					if(m_loadState == eSTAGELOADSTATE.LOAD_ERROR) return;
					m_loadState = eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE;
				}
				else if(m_stageState == eSTAGESTATE.WAITING_FOR_REJOIN_REQUEST)
				{
					ProtocolArenaResponseRejoinRoom rejoin = new ProtocolArenaResponseRejoinRoom(data);
					m_stageState = eSTAGESTATE.WAITING_FOR_NEXT_TURN;
				}
				else
				{
					return;
				}
				break;

			// A giveup that arrives before the join reply also sends a force retire request. In
			// every handled case the stage ends, and a message leads back to the lobby.
			case (ushort)ARENA_PROTOCOLID.PUSH_GIVEUP:
				if(m_IsPushGameEndReceive)return;

				if(m_stageState >= eSTAGESTATE.WAITING_FOR_RESULT) return;

				if(m_loadState == eSTAGELOADSTATE.WAITING_RESPONSE_JOIN_ROOM)
				{
					ApiArenaForceRetire request = new ApiArenaForceRetire();
					request.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED,null,null);
					WebRequestManager.WebRequest(request);
				}

				// BATTLE_ENDS matches none of OnLateUpdateEvent's cases, so the stage idles until
				// the message is closed and GotoLobby runs.
				m_stageState = eSTAGESTATE.BATTLE_ENDS;


                G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString(330684), GotoLobby);


				break;

 			// Asks the server for an unread arena result before leaving.
 			case (ushort)ARENA_PROTOCOLID.PUSH_REWARD_GIST:
 				if(m_IsPushGameEndReceive)return;
				if(m_stageState >= eSTAGESTATE.WAITING_FOR_RESULT) return;
				CheckReward();
				break;

			

			default:
				break;
			}
		}

		private void CheckReward()
		{
            ApiBattleResultUnreadList api = new ApiBattleResultUnreadList();
            api.Initialize(ApiErrorConfig.eSCREENID.BOSS_BOSSBATTLE, OnCompleteBattleResultUnreadList, OnErrorBattleResultUnreadList);
            WebRequestManager.WebRequest(api);
		}

		/// <summary>
		/// With an unread arena result, the player goes to the reward screen after the message.
		/// Without one, a force retire is sent and the message leads to the lobby; the error
		/// callback below does the same.
		/// </summary>
		private void OnCompleteBattleResultUnreadList(ApiBase data)
		{
			ApiBattleResultUnreadList response = (ApiBattleResultUnreadList)data;
			if (response.ApiResponse.Value.ResponseCacheNullable != null &&
				response.ApiResponse.Value.ResponseCacheNullable.UnreadArenaResult != null)
			{
				// The stage ends before the message is shown, so PLAYING-only pushes are ignored
				// while it is open.
				m_stageState = eSTAGESTATE.BATTLE_ENDS;
				G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString(330684), () =>
				{
					GotoUnreadRewardAndLobby(
						response.ApiResponse.Value.ResponseCacheNullable.UnreadArenaResult);
				});
			}
			else
			{
				SendForceRetire(eSTAGESTATE.BATTLE_ENDS, 3, GotoLobby);
			}
		}

		private void OnErrorBattleResultUnreadList(ApiBase data,ApiErrorConfig.eACTION reaction)
		{
			SendForceRetire(eSTAGESTATE.BATTLE_ENDS, 3, GotoLobby);
		}

		/// <summary>
		/// 強制リタイアを送信してメッセージを表示
		/// </summary>
		/// <param name="state">Setステート</param>
		/// <param name="strid">説明tableid</param>
		/// <param name="msgAction">OKしたらイベント</param>
		private void SendForceRetire(eSTAGESTATE state, uint strid,System.Action msgAction)
		{
			// The retire request has no completion or error handlers, so the state change and
			// message do not wait for it.
			ApiArenaForceRetire request = new ApiArenaForceRetire();
			request.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, null, null);
			WebRequestManager.WebRequest(request);
			m_stageState = state;
			G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString(strid), msgAction);
		}
		
		/// <summary>
		/// Shows a floating damage number for targetid. For target ids of 100 or more, the prefab
		/// is chosen by the damage ratio from the Param of the unit keyed 100: 0.3 or more picks
		/// sp, 0.1 or more picks big, and lower ratios stay normal. For example, a ratio of 0.15
		/// gives big. Each group removes itself after its 0.5 tween.
		/// </summary>
		public override void PlayDamageScore(byte targetid,eEFFECTTYPE effecttype,eSUBATTRIBUTE element,eMARKCATEGORY mark,uint damage,bool issub,float delay,bool isovk=false)
		{
			if(!m_units.ContainsKey(targetid))
			{
				TriLogger.LogWarning("target unit none:"+targetid);
				return;	
			}

			ushort id = 0;
			string prefabname = "UI/Battle/Component/pre_Grp_newScore-normal";
			if(targetid >= 100)
			{
				if(m_units[(byte)100].Param.DamageRatio(damage)>=0.3f)
				{
					prefabname = "UI/Battle/Component/pre_Grp_newScore-sp";
				}
				else if(m_units[(byte)100].Param.DamageRatio(damage)>=0.1f)
				{
					prefabname = "UI/Battle/Component/pre_Grp_newScore-big";
				}
			}

			// A zero id means the group could not be made, and nothing is shown.
			id = m_uiManager.addGroup(prefabname, m_trans[eTRANSID.DAMAGE],string.Empty);

			if (id == 0)
			{
				TriLogger.Log(prefabname + " prefab none");
				return;
			}

			DamageScoreComponent component = SetDamageScore(id,targetid,effecttype,element,mark,damage,delay,isovk);

			// Scores on the friendly obelisk go to the obelisk buff panel unless IsTier is set. In
			// that case, and for every other target, the score is placed over the unit.
			if(targetid == GetFriendObelisk() && !ArenaObeliskHpBuff.IsTier)
			{
				ArenaObeliskHpBuff.AddDamageScore(m_uiManager.getGameObject(id),issub);

				component.PlayTween(0.5f,()=>
				{
					m_uiManager.remove(id);
				},delay);
			}
			else
			{
				SetScorePosition(id,targetid,issub);

				component.PlayTween(0.5f,()=>
				{
					m_uiManager.remove(id);
				},delay);
			}
		}

		/// <summary>
		/// Follows the same placement rules as PlayDamageScore, using the normal prefab filled by
		/// SetInvalidScore.
		/// </summary>
		protected override void PlayInvalidScore(byte targetid,eMARKCATEGORY mark,bool issub,float delay)
		{
			if(!m_units.ContainsKey(targetid))
			{
				TriLogger.LogWarning("target unit none:"+targetid);
				return;	
			}

			ushort id = m_uiManager.addGroup(
				"UI/Battle/Component/pre_Grp_newScore-normal", 
			m_trans[eTRANSID.DAMAGE],
			string.Empty);

			if (id == 0)
			{
				TriLogger.Log("pre_Grp_newScore-heal  prefab none");
				return;
			}

			DamageScoreComponent component = SetInvalidScore(id,targetid,mark,delay);

			if(targetid == GetFriendObelisk() && !ArenaObeliskHpBuff.IsTier)
			{
				ArenaObeliskHpBuff.AddDamageScore(m_uiManager.getGameObject(id),issub);
				
				component.PlayTween(0.5f,()=>
				{
					m_uiManager.remove(id);
				},delay);
			}
			else
			{
				SetScorePosition(id,targetid,issub);

				component.PlayTween(0.5f,()=>
				{
					m_uiManager.remove(id);
				},delay);
			}
		}

		/// <summary>
		/// Follows the same placement rules with the poison prefab; isovk is passed on to
		/// SetDotScore.
		/// </summary>
		protected override void PlayDotScore(byte targetid,uint damage,bool issub,float delay,bool isovk=false)
		{
			if(!m_units.ContainsKey(targetid))
			{
				TriLogger.LogWarning("target unit none:"+targetid);
				return;	
			}

			ushort id = m_uiManager.addGroup(
				"UI/Battle/Component/pre_Grp_newScore-poison", 
			m_trans[eTRANSID.DAMAGE],
			string.Empty);

			if (id == 0)
			{
				TriLogger.Log("pre_Grp_newScore-poison prefab none");
				return;
			}

			DamageScoreComponent component = SetDotScore(id,targetid,damage,delay,isovk);

			if(targetid == GetFriendObelisk() && !ArenaObeliskHpBuff.IsTier)
			{
				ArenaObeliskHpBuff.AddDamageScore(m_uiManager.getGameObject(id),issub);
				
				component.PlayTween(0.5f,()=>
				{
					m_uiManager.remove(id);
				},delay);
			}
			else
			{
				SetScorePosition(id,targetid,issub);

				component.PlayTween(0.5f,()=>
				{
					m_uiManager.remove(id);
				},delay);
			}
		}

		/// <summary>
		/// Follows the same placement rules with the heal prefab filled by SetHealScore.
		/// </summary>
		protected override void PlayHealScore(byte targetid,uint damage,bool issub,float delay)
		{
			if(!m_units.ContainsKey(targetid))
			{
				TriLogger.LogWarning("target unit none:"+targetid);
				return;	
			}

			ushort id = m_uiManager.addGroup(
				"UI/Battle/Component/pre_Grp_newScore-heal", 
			m_trans[eTRANSID.DAMAGE],
			string.Empty);

			if (id == 0)
			{
				TriLogger.Log("pre_Grp_newScore-heal  prefab none");
				return;
			}

			DamageScoreComponent component = SetHealScore(id,targetid,damage,delay);

			if(targetid == GetFriendObelisk() && !ArenaObeliskHpBuff.IsTier)
			{
				ArenaObeliskHpBuff.AddDamageScore(m_uiManager.getGameObject(id),issub);
				
				component.PlayTween(0.5f,()=>
				{
					m_uiManager.remove(id);
				},delay);
			}
			else
			{
				SetScorePosition(id,targetid,issub);

				component.PlayTween(0.5f,()=>
				{
					m_uiManager.remove(id);
				},delay);
			}
		}

		/// <summary>
		/// Follows the same placement rules with the miss prefab, which takes a bare
		/// DamageScoreComponent with no value set.
		/// </summary>
		protected override void PlayMissScore(byte targetid,bool issub,float delay)
		{
			if(!m_units.ContainsKey(targetid))
			{
				TriLogger.LogWarning("target unit none:"+targetid);
				return;	
			}

			ushort id = m_uiManager.addGroup(
				"UI/Battle/Component/pre_Grp_newScore-miss", 
			m_trans[eTRANSID.DAMAGE],
			string.Empty);

			if (id == 0)
			{
				TriLogger.Log("pre_Grp_newScore-heal  prefab none");
				return;
			}

			DamageScoreComponent component = m_uiManager.getGameObject(id).AddComponent<DamageScoreComponent>();
			if(targetid == GetFriendObelisk() && !ArenaObeliskHpBuff.IsTier)
			{
				ArenaObeliskHpBuff.AddDamageScore(m_uiManager.getGameObject(id),issub);
				
				component.PlayTween(0.5f,()=>
				{
					m_uiManager.remove(id);
				},delay);
			}
			else
			{
				SetScorePosition(id,targetid,issub);

				component.PlayTween(0.5f,()=>
				{
					m_uiManager.remove(id);
				},delay);
			}
		}

		/// <summary>
		/// Replays one skill part from the server's results on each affected unit: effects, icons,
		/// HP changes, buffs, debuffs, shields and score popups. Each later entry is delayed 0.1
		/// seconds more than the last. The return value counts damage on target only. It adds the
		/// full damage when Damaged returns 0, otherwise the damage minus the returned value; for
		/// example, 500 damage with 200 returned adds 300.
		/// </summary>
		private uint SkillDamagePlay(byte target,byte caster,CommandSkill skill,ushort power,ushort effectid,ushort impacteffect,ushort subtargeteffect,EffectScale scale,bool buffuncancel,eSUBATTRIBUTE element,eMARKCATEGORY mark,eEFFECTTYPE orgeffecttype,bool issub,bool istier,eTARGETTYPE targettype)
		{
			if (skill.m_skillinfos.Count <= 0) TriLogger.Log("skill exec none");
			
			float dealy=0.0f;
			uint totalDamage=0;
			foreach (CommandSkillInfo info in skill.m_skillinfos)
			{
				foreach (CommandSkillDamageInfo info2 in info.m_skilldamageinfos)
				{		
					// NONE and STUN_OR_SLEEP entries are skipped entirely, with no effect, score
					// or delay step.
					if(info2.m_effecttype == eEFFECTTYPE.NONE ||
					   info2.m_effecttype == eEFFECTTYPE.STUN_OR_SLEEP)
					{
						continue;
					}

					// A REBIRTH entry with an amount of 0 is logged and skipped.
					if(info2.m_effecttype == eEFFECTTYPE.REBIRTH && info2.m_damage==0)
					{
						TriLogger.Log("not rebirth");
						continue;
					}

					// The target effect plays only on units on the side that the target type
					// points at, as decided by isTargetEffect.
					if(isTargetEffect(targettype,info.m_targetid))
					{
						G.g_stageTask.m_effectManager.AddEffect(new EffectArgs( effectid,m_units[info.m_targetid],m_units[info.m_targetid].UnitObject.transform.eulerAngles,scale));
					}

					if(element != eSUBATTRIBUTE.NONE)
					{
						G.g_stageTask.m_effectManager.AddEffect(new EffectArgs( GetElementEffectID(element),m_units[info.m_targetid],Vector3.zero,scale));
					}
					if(impacteffect != 0)
					{
						G.g_stageTask.m_effectManager.AddEffect(new EffectArgs( impacteffect,m_units[info.m_targetid],m_units[caster].UnitObject.transform.eulerAngles,scale));
					}
					if(subtargeteffect != 0)
					{
						G.g_stageTask.m_effectManager.AddEffect(new EffectArgs( subtargeteffect,m_units[info.m_targetid],m_units[caster].UnitObject.transform.eulerAngles,scale));
					}

					// Each of the three listed shield types plays the same effect id on the
					// target, facing the caster's direction.
					foreach(CommandSkillShieldInfo shield in info2.m_shieldinfo)
					{
						switch(shield.m_effecttype)
						{
						case eEFFECTTYPE.SHIELD_PERFECT:
							G.g_stageTask.m_effectManager.AddEffect(new EffectArgs( 20500,m_units[info.m_targetid],m_units[caster].UnitObject.transform.eulerAngles,EffectScale.BATTLE));
							break;
						case eEFFECTTYPE.SHIELD_DOT:
							G.g_stageTask.m_effectManager.AddEffect(new EffectArgs( 20500,m_units[info.m_targetid],m_units[caster].UnitObject.transform.eulerAngles,EffectScale.BATTLE));
							break;
						case eEFFECTTYPE.SHIELD_ABNORMAL:
							G.g_stageTask.m_effectManager.AddEffect(new EffectArgs( 20500,m_units[info.m_targetid],m_units[caster].UnitObject.transform.eulerAngles,EffectScale.BATTLE));
							break;
						}
					}



					PlayEffectIcon(info.m_targetid,info2.m_effecttype,buffuncancel);

					uint leftHp=0;
				
					switch(info2.m_effecttype)
					{
						case eEFFECTTYPE.CRITICAL:
						case eEFFECTTYPE.DIRECT_DAMAGE:
							leftHp = m_units[info.m_targetid].Damaged(info2.m_damage);

							// Outside tier commands, a direct hit wakes a sleeping target.
							if(!istier)
							{
								if(m_units[info.m_targetid].Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON))
								{
									m_units[info.m_targetid].DeBuffOff(eEFFECTTYPE.SLEEP_ON);
								}
							}

							PlayDamageScore(info.m_targetid,info2.m_effecttype,element,mark,info2.m_damage,issub,dealy,leftHp!=0);
							// Only hits on the given target count toward the returned total.
							if(target == info.m_targetid)
							{
								if(leftHp <= 0)
								{
									totalDamage += info2.m_damage;
								}
								else
								{
									totalDamage += (info2.m_damage-leftHp);
								}
							}
							
							break;
						case eEFFECTTYPE.DIRECT_HEAL:
							m_units[info.m_targetid].Healed(info2.m_damage);

							PlayHealScore(info.m_targetid,info2.m_damage,issub,dealy);
							break;
						case eEFFECTTYPE.REBIRTH:
							// Rebirth receives both the heal amount and the boss damage value, and
							// the heal is shown as a heal score.
							m_units[info.m_targetid].Rebirth(info2.m_damage,info2.m_bossdamage);
							PlayHealScore(info.m_targetid,info2.m_damage,issub,dealy);
							break;
						case eEFFECTTYPE.TWIN_SWORD:
						case eEFFECTTYPE.HEAL_OVER_TIME:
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
				

							// The third argument tells AddBuff whether this unit is the command's
							// main target.
							m_units[info.m_targetid].AddBuff(info2.m_effecttype,info2.m_turn,target == info.m_targetid,buffuncancel);

							break;

						case eEFFECTTYPE.SHIELD_PERFECT:
						case eEFFECTTYPE.SHIELD_REBIRTH:
						case eEFFECTTYPE.SHIELD_COUNTER:
						case eEFFECTTYPE.SHIELD_HEAL:
						case eEFFECTTYPE.SHIELD_DOT:
						case eEFFECTTYPE.SHIELD_ABNORMAL:
						case eEFFECTTYPE.SHIELD_STUN:
							// Shields are added with their turn count but without the main-target
							// flag that buffs and debuffs take.
							m_units[info.m_targetid].AddShield(info2.m_effecttype,info2.m_turn,buffuncancel);
							break;

						case eEFFECTTYPE.TAUNT_ON:
						case eEFFECTTYPE.BLEED:
						case eEFFECTTYPE.POISON:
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
			

							m_units[info.m_targetid].AddDeBuff(info2.m_effecttype,info2.m_turn,target == info.m_targetid,buffuncancel);

							break;
						case eEFFECTTYPE.STUN_ON:
						case eEFFECTTYPE.SLEEP_ON:
				

							m_units[info.m_targetid].AddDeBuff(info2.m_effecttype,info2.m_turn,target == info.m_targetid,buffuncancel);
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
							// Removal entries hand their shield info list to BuffOff.
							m_units[info.m_targetid].BuffOff(info2.m_shieldinfo);
							break;
						
						case eEFFECTTYPE.ERASURE:


							byte addtarget = info.m_targetid;
							if(m_units.ContainsKey(addtarget))
							{
								// Escape runs only if the unit is still registered in m_units.
								m_units[addtarget].Escape();
							}
							break;

						case eEFFECTTYPE.VAPORIZE:
							// VAPORIZE deals damage shown as a damage-over-time score, then
							// removes buffs in the same way as the removal entries.
							leftHp = m_units[info.m_targetid].Damaged(info2.m_damage);

							PlayDotScore(info.m_targetid,info2.m_damage,issub,dealy,leftHp!=0);

							m_units[info.m_targetid].BuffOff(info2.m_shieldinfo);
							if(target == info.m_targetid)
							{
								if(leftHp <= 0)
								{
									totalDamage += info2.m_damage;
								}
								else
								{
									totalDamage += (info2.m_damage-leftHp);
								}
							}
							break;
							
						// TIREDNESS adds tiredness to the target and drops faint balls sized by
						// the same turn value.
						case eEFFECTTYPE.TIREDNESS:
							m_units[info.m_targetid].AddTired(info2.m_turn);
							DropFaintBallsForArena(caster,info.m_targetid,info2.m_turn);
							break;

						case eEFFECTTYPE.RESISTANCE:
						case eEFFECTTYPE.MISS:
							PlayMissScore(info.m_targetid,issub,dealy);
							break;
						case eEFFECTTYPE.INVALID:
							// Invalid scores here are never placed as sub scores, whatever issub
							// says.
							PlayInvalidScore(info.m_targetid,mark,false,dealy);
							break;

						case eEFFECTTYPE.HP_BARRIER:
							if(m_units.ContainsKey(info.m_targetid))
							{
								// HP_BARRIER stores the entry's damage value as the barrier
								// amount.
								m_units[info.m_targetid].AddBarrier(info2.m_effecttype,info2.m_damage);
							}
							break;
							
						}

						string log = "";
						log += ("exec skill:" + info.m_targetid + "," + info2.ToString()+",");
						foreach(CommandSkillShieldInfo shield in info2.m_shieldinfo)
						{
							log += (shield.ToString()+",");
						}
						TriLogger.Log(log);

					
						// Each processed entry pushes the next popup 0.1 seconds later; with four
						// entries the delays are 0, 0.1, 0.2 and 0.3.
						dealy+=0.1f;
				}
			}

			return totalDamage;
		}

		/// <summary>
		/// Friendly target types match the friendly obelisk and local team members. Enemy and unit
		/// target types match the enemy obelisk and any unit not on the local team. Any other
		/// target type never matches.
		/// </summary>
		private bool isTargetEffect(eTARGETTYPE targettype,byte target)
		{
			switch(targettype)
			{
			case eTARGETTYPE.FRIEND_PARTY:
			case eTARGETTYPE.FRIEND_RAID:
				if(GetFriendObelisk() == target)
				{
					return true;
				}
				if(GetMyTeam().IsMyTeamMember(target))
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
				if(GetEnemyObelisk() == target)
				{
					return true;
				}
				if(!GetMyTeam().IsMyTeamMember(target))
				{
					return true;
				}
				break;
			}

			return false;
		}

		/// <summary>
		/// Plays the caster weapon's target effect once per damage entry on units that match the
		/// target type. A weapon effect id of 0 means there is nothing to play. Unlike
		/// SkillDamagePlay, this method does not skip NONE or STUN_OR_SLEEP entries.
		/// </summary>
		private void PlayWeaponTargetEffect(byte caster,ushort skillid,CommandSkill skill,EffectScale scale,eTARGETTYPE targettype)
		{

			ushort id = m_units[caster].WeaponTargetEffecId();
				
			if(id == 0)
			{
				return;
			}

			foreach (CommandSkillInfo info in skill.m_skillinfos)
			{
				foreach (CommandSkillDamageInfo info2 in info.m_skilldamageinfos)
				{
					//エフェクトだけ用意

					if(info2.m_effecttype == eEFFECTTYPE.REBIRTH && info2.m_damage==0)
					{
						continue;
					}

					if(isTargetEffect(targettype,info.m_targetid))
					{
						G.g_stageTask.m_effectManager.AddEffect(new EffectArgs( id,m_units[info.m_targetid],m_units[info.m_targetid].UnitObject.transform.eulerAngles,scale));
					}
				}
			}
		}

		/// <summary>
		/// Plays one command from the turn results: sound and camera shake, the weapon effect, the
		/// main skill part with its element and mark, then the sub part without them. Both parts
		/// use the first effect parameter's target type. Tier commands take shield endings from the
		/// next-turn info. Other commands first replay guards, drop guard poses broken by sleep or
		/// stun, and take shields from the turn's damage info. Tiredness records then feed faint
		/// balls and the opposing obelisk's tiredness.
		/// </summary>
		public override void CommandExec(Command command,byte target=0)
		{
			if(!m_units.ContainsKey(command.m_casterid))
			{
				return;	
			}

			Skill skilldata = new Skill(command.m_skillid);

			skilldata.DebugLog();
			G.audioManager.PlaySE(skilldata.sound_id,eSOUNDPRIORITY.SKILL_SE);
			CameraShake(skilldata.shake_type_impact);


			PlayWeaponTargetEffect(command.m_casterid,command.m_skillid,command.m_skill[0],skilldata.skill_effect_scaling,skilldata.effect_param[0].target_type);

			// The launch sound plays after the weapon effect and before the damage playback.
			m_units[command.m_casterid].WeaponLaunchSE();

			SkillDamagePlay(target,
			                command.m_casterid,
			                command.m_skill[0],
			                skilldata.effect_param[0].power,
			                skilldata.skill_effect_id_target,
			                skilldata.skill_effect_id_impact,
			                0,
			                skilldata.skill_effect_scaling,
			                skilldata.effect_param[0].buff_uncancel,
			                skilldata.sub_attribute,
			                skilldata.mark_category,
			                skilldata.effect_param[0].effect_type,
			                false,
			                command.m_tier,
			                skilldata.effect_param[0].target_type);

			// Weapon features are collected only for skills whose cost is above 0.
			if(skilldata.skill_cost > 0)
			{
				m_units[command.m_casterid].GetWeaponFeature(skilldata.effect_param[0].effect_type,command.m_skill[0]);
			}

			// The sub part also uses the sub target effect as its extra effect, and issub true
			// places its scores as sub scores.
			SkillDamagePlay(target,
			                command.m_casterid,
			                command.m_skill[1],
			                skilldata.effect_param[1].power,
			                skilldata.skill_effect_id_sub_target,
			                skilldata.skill_effect_id_impact,
			                skilldata.skill_effect_id_sub_target,
			                skilldata.skill_effect_scaling,
			                skilldata.effect_param[1].buff_uncancel,
			                eSUBATTRIBUTE.NONE,
			                eMARKCATEGORY.NONE,
			                skilldata.effect_param[1].effect_type,
			                true,
			                command.m_tier,
			                skilldata.effect_param[0].target_type);

			if(skilldata.skill_cost > 0)
			{
				m_units[command.m_casterid].GetWeaponFeature(skilldata.effect_param[1].effect_type,command.m_skill[1]);
			}


			if (command.m_tier == true)
			{
				// The caster id is passed as the scene code that selects which shields trigger
				// now.
				ShieldExec(command.m_casterid,0,true);
				if(arenaNextTurnInfo.tierCommands.shieldEnds.m_shieldEnds.ContainsKey(command.m_casterid))
				{
					foreach(ShieldEndDetail info in arenaNextTurnInfo.tierCommands.shieldEnds.m_shieldEnds[command.m_casterid])
					{
						m_units[info.m_npcid].ShieldOff(info.m_effecttype);

						TriLogger.LogW("shield end:"+info.m_npcid);
					}
				}
			}
			else
			{

				// Guard results are replayed before this command's shields.
				GuardExec(command.m_casterid,command.m_skillid);
				
				// Both sides are checked, so any guard now asleep or stunned leaves its pose.
				GuardContinueCheck(GetPlayersController());
				GuardContinueCheck(GetEnemiesController());
				
				ShieldExec(command.m_casterid,0,false);
				if(arenaDamageInfo.shieldEnds.m_shieldEnds.ContainsKey(command.m_casterid))
				{
					foreach(ShieldEndDetail info in arenaDamageInfo.shieldEnds.m_shieldEnds[command.m_casterid])
					{
						m_units[info.m_npcid].ShieldOff(info.m_effecttype);

						TriLogger.LogW("shield end:"+info.m_npcid);
					}
				}
			}

			// When the caster is the record's dead unit, the balls start from target's position
			// instead of the caster's.
			if(arenaDamageInfo.tiredness.ContainsKey(command.m_casterid))
			{
				foreach(ProtocolTirednessRecord record in arenaDamageInfo.tiredness[command.m_casterid])
				{
                    m_LeadLog.Add(new LeadLogArgs(GetPlayerController(record.dead).userinfo.username + LANRIVEX.Tables.String.ConvertString(332181),null));

					if(command.m_casterid == record.dead)
					{
						DropFaintBallsForArena(target,record.dead,record.increment);
					}
					else
					{
						DropFaintBallsForArena(command.m_casterid,record.dead,record.increment);
					}


					// Within this block, tiredness goes to the obelisk opposing the caster's team,
					// and the header and status panel show its new ratio.
					if(Teams[myTeam].IsMyTeamMember(command.m_casterid))
					{
						m_units[GetEnemyObelisk()].AddTired(record.increment);
						BattleHeader.UpdateTired(BattleHeaderPvPComponent.eTeamColor.RED,m_units[GetEnemyObelisk()].Param.LeftTiredRatio());

						BattleHeader.BattleStatus.UpdateEnemyObeliskTired(m_units[GetEnemyObelisk()].Param.LeftTiredRatio());
					}
					else
					{
						m_units[GetFriendObelisk()].AddTired(record.increment);
						BattleHeader.UpdateTired(BattleHeaderPvPComponent.eTeamColor.BLUE,m_units[GetFriendObelisk()].Param.LeftTiredRatio());

						BattleHeader.BattleStatus.UpdateObeliskTired(m_units[GetFriendObelisk()].Param.LeftTiredRatio());
					}
				}
			}

			if(m_units.ContainsKey(command.m_casterid))
			{
				m_units[command.m_casterid].ClearCommand();
			}
		}

		/// <summary>
		/// Tier shields come from arenaNextTurnInfo and normal ones from arenaDamageInfo; both keep
		/// only shields whose m_scene equals code.
		/// </summary>
		protected override List<ShieldBase> GetSceneShieldListForNextTurn(byte code)
		{
			List<ShieldBase> shieldSceneList = new List<ShieldBase>();

			foreach (ShieldBase shield in arenaNextTurnInfo.tierCommands.shields)
			{
				if (shield.m_scene == code)
				{
					shieldSceneList.Add(shield);
				}
			}
			return shieldSceneList;
		}

		protected override List<ShieldBase> GetSceneShieldList(byte code)
		{
			List<ShieldBase> shieldSceneList = new List<ShieldBase>();
			
			foreach (ShieldBase shield in arenaDamageInfo.shields)
			{
				if (shield.m_scene == code)
				{
					shieldSceneList.Add(shield);
				}
			}
			return shieldSceneList;
		}

		/// <summary>
		/// Plays the shields triggered in scene code. Counter shields damage their target and show
		/// scores staggered from 0. Heal and rebirth shields start their stagger at 0.5, and each
		/// stagger grows by 0.1 per entry. Stun shields add a debuff to the target, with an extra
		/// icon when the acting unit's lane is m_myLane and the target is still alive.
		/// </summary>
		public override void ShieldExec(byte code,byte caster,bool isTier)
		{
			List<ShieldBase> shieldSceneList = new List<ShieldBase>();

			if (isTier)
			{
				shieldSceneList = GetSceneShieldListForNextTurn(code);
			}
			else
			{
				shieldSceneList = GetSceneShieldList(code);
			}

			if (shieldSceneList.Count <= 0) return;
			

			foreach (ShieldBase shield in shieldSceneList)
			{
				switch (shield.m_seffecttype)
				{
				case eEFFECTTYPE.SHIELD_COUNTER:
					{
						CounterShield counter =(CounterShield)shield;


						float wait=0.0f;

						foreach(CounterShield.CounterInfo info in counter.m_infos)
						{

							// The counter effect plays on the acting unit and the hit effect on
							// the target, facing the acting unit's direction.
							m_effectManager.AddEffect(new EffectArgs(20564,m_units[info.m_actionid],m_units[info.m_actionid].UnitObject.transform.eulerAngles,EffectScale.BATTLE));
							m_effectManager.AddEffect(new EffectArgs(41000,m_units[info.m_targetid],m_units[info.m_actionid].UnitObject.transform.eulerAngles,EffectScale.BATTLE));
							PlayEffectIcon(info.m_targetid,eEFFECTTYPE.SHIELD_COUNTER,true);

							var leftHp = m_units[info.m_targetid].Damaged(info.m_damage);
							switch(info.m_effecttype)
							{
								case eEFFECTTYPE.CRITICAL:
								case eEFFECTTYPE.DIRECT_DAMAGE:

								PlayDamageScore(info.m_targetid,info.m_effecttype, eSUBATTRIBUTE.NONE,eMARKCATEGORY.NONE,info.m_damage,false,wait,leftHp!=0);

								break;

								case eEFFECTTYPE.INVALID:
								PlayInvalidScore(info.m_targetid,eMARKCATEGORY.NONE,false,wait);
								break;
								case eEFFECTTYPE.RESISTANCE:
								case eEFFECTTYPE.MISS:
								PlayMissScore(info.m_targetid,false,wait);
								break;
							}

							wait+=0.1f;
						}
					}
					break;
				case eEFFECTTYPE.SHIELD_HEAL:
					{
						HealShield heal =(HealShield)shield;

						// Heal and rebirth staggers start at 0.5 seconds rather than 0.
						float wait = 0.5f;
						foreach(HealShield.HealInfo info in heal.m_infos)
						{
							m_effectManager.AddEffect(new EffectArgs(20500,m_units[info.m_actionid],m_units[info.m_actionid].UnitObject.transform.eulerAngles,EffectScale.BATTLE));
							
							m_effectManager.AddEffect(new EffectArgs(8200,m_units[info.m_actionid],m_units[info.m_actionid].UnitObject.transform.eulerAngles,EffectScale.BATTLE));

							m_units[info.m_actionid].Healed(info.m_heal);
							PlayHealScore(info.m_actionid,info.m_heal,false,wait);

							wait+=0.1f;
						}
					}
					break;
				case eEFFECTTYPE.SHIELD_REBIRTH:
					{
						RebirthShield rebirth =(RebirthShield)shield;

						float wait = 0.5f;
						foreach(RebirthShield.RebirthInfo info in rebirth.m_infos)
						{
							m_effectManager.AddEffect(new EffectArgs(20500,m_units[info.m_actionid],m_units[info.m_actionid].UnitObject.transform.eulerAngles,EffectScale.BATTLE));
							
							m_effectManager.AddEffect(new EffectArgs(8330,m_units[info.m_targetid],m_units[info.m_actionid].UnitObject.transform.eulerAngles,EffectScale.BATTLE));

							m_units[info.m_targetid].Rebirth(info.m_heal,info.m_maxhp);
							PlayHealScore(info.m_targetid,info.m_heal,false,wait);

							wait+=0.1f;
						}
					}
					break;
				case eEFFECTTYPE.SHIELD_STUN:
					{
						StunShield stun =(StunShield)shield;

						foreach(StunShield.StunInfo info in stun.m_infos)
						{
							m_effectManager.AddEffect(new EffectArgs(20596,m_units[info.m_actionid],m_units[info.m_actionid].UnitObject.transform.eulerAngles,EffectScale.BATTLE));
							m_effectManager.AddEffect(new EffectArgs(12392,m_units[info.m_targetid],m_units[info.m_actionid].UnitObject.transform.eulerAngles,EffectScale.BATTLE));
							
							PlayEffectIcon(info.m_targetid,info.m_effecttype,true);

							if(m_units[info.m_actionid].Lane == m_myLane)
							{
								if( !m_units[info.m_targetid].IsDead())
								{
									PlayEffectIcon(info.m_targetid,eEFFECTTYPE.SHIELD_STUN,true);
								}
							}

							// The stun debuff is added with the main-target flag false and the
							// buff-uncancel flag true.
							m_units[info.m_targetid].AddDeBuff(info.m_effecttype,info.m_turn,false,true);
						}
					}
					break;
				}
			}
		}

		/// <summary>
		/// Guards that are asleep or stunned leave their guard pose.
		/// </summary>
		private void GuardContinueCheck(List<PlayerController> players)
		{
			foreach(PlayerController player in players)
			{
				foreach(PlayerModel model in player.characters.Values)
				{
					if(model.IsGuardPose())
					{
						if(model.Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON) || model.Param.IsDeBuff(eEFFECTTYPE.STUN_ON))
						{
							model.GuardOut();
						}
					}
				}
			}
		}

		/// <summary>
		/// Plays only the sub part of a guard skill, with the first effect parameter's buff flag
		/// and target type, no element or mark, and tier off. The weapon feature is collected
		/// whatever the cost.
		/// </summary>
		public override void GuardSkillExec(Command command,byte target)
		{
			if(!m_units.ContainsKey(command.m_casterid))
			{
				return;	
			}

			Skill skilldata = new Skill(command.m_skillid);

			skilldata.DebugLog();
			G.audioManager.PlaySE(skilldata.sound_id,eSOUNDPRIORITY.SKILL_SE);
			CameraShake(skilldata.shake_type_impact);

			SkillDamagePlay(target,
			                command.m_casterid,
			                command.m_skill[1],
			                skilldata.effect_param[1].power,
			                skilldata.skill_effect_id_sub_target,
			                skilldata.skill_effect_id_impact,
			                skilldata.skill_effect_id_sub_target,
			                skilldata.skill_effect_scaling,
			                skilldata.effect_param[0].buff_uncancel,

			                eSUBATTRIBUTE.NONE,
			                eMARKCATEGORY.NONE,
			                skilldata.effect_param[1].effect_type,
			                true,
			                false,
			                skilldata.effect_param[0].target_type);

			m_units[command.m_casterid].GetWeaponFeature(skilldata.effect_param[1].effect_type,command.m_skill[1]);
		}

		/// <summary>
		/// Sums direct and critical damage per guard and per support unit into the shared
		/// dictionaries, so GuardExec can show one total per unit. Debuffs, buff removals and
		/// invalid or miss results are shown at once. Support entries only add damage or show
		/// invalid and miss results.
		/// </summary>
		private void GuardDamagePlay(GuardDamageInfo guarddamage,bool buffuncancel,ref Dictionary<byte,uint> guarddamages,ref Dictionary<byte,uint> supportdamages)
		{
			float wait = 0.0f;
			foreach(CommandSkillDamageInfo info in guarddamage.m_guardDamage)
			{
				switch(info.m_effecttype)
				{
				case eEFFECTTYPE.CRITICAL:
				case eEFFECTTYPE.DIRECT_DAMAGE:

					if(guarddamages.ContainsKey(guarddamage.m_guardid))
					{
						guarddamages[guarddamage.m_guardid] += info.m_damage;
					}
					else
					{
						guarddamages.Add(guarddamage.m_guardid,info.m_damage);
					}

					break;

				 case eEFFECTTYPE.BLEED:
				 case eEFFECTTYPE.POISON:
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
				 	// Debuffs on a guard are applied with the main-target flag set, and their icon
				 	// is shown.
				 	m_units[guarddamage.m_guardid].AddDeBuff(info.m_effecttype,info.m_turn,true,buffuncancel);
					PlayEffectIcon(guarddamage.m_guardid,info.m_effecttype,buffuncancel);
				 	break;
				 case eEFFECTTYPE.STATUS_BUFF_OFF:
				 case eEFFECTTYPE.ELEMENT_BUFF_OFF:
				 case eEFFECTTYPE.HOT_OFF:
				 	m_units[guarddamage.m_guardid].BuffOff(info.m_shieldinfo);
					PlayEffectIcon(guarddamage.m_guardid,info.m_effecttype,buffuncancel);
				 	break;
				 case eEFFECTTYPE.ALL_DEBUFF_OFF:
				 case eEFFECTTYPE.ALL_BUFF_OFF:
					m_units[guarddamage.m_guardid].BuffOff(info.m_shieldinfo);
				 	break;
				case eEFFECTTYPE.INVALID:
					PlayInvalidScore(guarddamage.m_guardid,eMARKCATEGORY.NONE,false,wait);
					PlayEffectIcon(guarddamage.m_guardid,info.m_effecttype,buffuncancel);
					break;
				case eEFFECTTYPE.RESISTANCE:
				case eEFFECTTYPE.MISS:
					PlayMissScore(guarddamage.m_guardid,false,wait);
					PlayEffectIcon(guarddamage.m_guardid,info.m_effecttype,buffuncancel);
					break;
				}

				// Every guard entry, whatever its type, pushes the next score 0.3 seconds later.
				wait += 0.3f;
			}

			// Support entries restart their stagger at 0.
			wait = 0.0f;
			foreach(CommandSkillDamageInfo info in guarddamage.m_supportDamage)
			{
				switch(info.m_effecttype)
				{
				case eEFFECTTYPE.CRITICAL:
				case eEFFECTTYPE.DIRECT_DAMAGE:

					if(supportdamages.ContainsKey(guarddamage.m_supportid))
					{
						supportdamages[guarddamage.m_supportid] += info.m_damage;
					}
					else
					{
						supportdamages.Add(guarddamage.m_supportid,info.m_damage);
					}

					break;
				case eEFFECTTYPE.INVALID:
					PlayInvalidScore(guarddamage.m_supportid,eMARKCATEGORY.NONE,false,wait);
					PlayEffectIcon(guarddamage.m_supportid,info.m_effecttype,buffuncancel);
					break;
				case eEFFECTTYPE.RESISTANCE:
				case eEFFECTTYPE.MISS:
					PlayMissScore(guarddamage.m_supportid,false,wait);
					PlayEffectIcon(guarddamage.m_supportid,info.m_effecttype,buffuncancel);
					break;
				}

				wait += 0.3f;
			}
		}

		/// <summary>
		/// Runs only when the turn's guard data has an entry for attackid whose attack skill
		/// matches skillid. Main guard entries use the first effect parameter's buff flag and sub
		/// entries the second. Totals are then applied and shown, with guards staggered 0.1 seconds
		/// apart. For example, a guard hit for 300 and then 200 shows one score of 500. All support
		/// scores use the delay the guard loop ended on.
		/// </summary>
		private void GuardExec(byte attackid,ushort skillid)
		{
			if(!arenaDamageInfo.guardDamages.ContainsKey(attackid))
			{
				return;
			}

			GuardSkillInfo damages = arenaDamageInfo.guardDamages[attackid];

			if(damages == null)
			{
				return;
			}

			if(damages.m_attackskillid != skillid)
			{
				return;
			}

			Skill skill = new Skill(skillid);


			Dictionary<byte,uint> guarddamages = new Dictionary<byte, uint>();
			Dictionary<byte,uint> supportdamages = new Dictionary<byte, uint>();


			foreach(GuardDamageInfo info in damages.m_main)
			{
				GuardDamagePlay(info,skill.effect_param[0].buff_uncancel,ref guarddamages,ref supportdamages);
			}
			foreach(GuardDamageInfo info in damages.m_sub)
			{
				GuardDamagePlay(info,skill.effect_param[1].buff_uncancel,ref guarddamages,ref supportdamages);
			}

			float wait = 0.0f;
			foreach(KeyValuePair<byte,uint> info in guarddamages)
			{
				// Zero totals are skipped.
				if(info.Value <= 0) continue;

				m_units[info.Key].GuardDamage(info.Value);

				PlayDamageScore(info.Key,eEFFECTTYPE.DIRECT_DAMAGE, eSUBATTRIBUTE.NONE,eMARKCATEGORY.NONE,info.Value,false,wait);
				PlayEffectIcon(info.Key,eEFFECTTYPE.DIRECT_DAMAGE,true);
				wait+=0.1f;
			}
			foreach(KeyValuePair<byte,uint> info in supportdamages)
			{
				if(info.Value <= 0) continue;

				m_units[info.Key].GuardDamage(info.Value);

				PlayDamageScore(info.Key,eEFFECTTYPE.DIRECT_DAMAGE, eSUBATTRIBUTE.NONE,eMARKCATEGORY.NONE,info.Value,false,wait);
				PlayEffectIcon(info.Key,eEFFECTTYPE.DIRECT_DAMAGE,true);
			}
		}

		/// <summary>
		/// Sums poison and bleed damage and heal-over-time per unit, then applies each total once.
		/// Damage scores come first and heals after, on one shared stagger that grows 0.1 per
		/// score. For example, poison ticks of 40 and 60 on one unit show a single 100. Entries for
		/// dead units are skipped.
		/// </summary>
		public override void DotHotExec(Dictionary<byte,List<DotDamageInfo>> infos)
		{
			Dictionary<byte,uint> dotdamages = new Dictionary<byte, uint>();
			Dictionary<byte,uint> hotheals = new Dictionary<byte, uint>();

			foreach(KeyValuePair<byte,List<DotDamageInfo>> info in infos)
			{
				byte targetid = info.Key;
				List<DotDamageInfo> ainfos = info.Value;

				if(!m_units.ContainsKey(targetid))
				{
					return;
				}

				foreach(DotDamageInfo ainfo in ainfos)
				{
					if(m_units[targetid].IsDead()) continue;

					switch(ainfo.m_effecttype)
					{
					case eEFFECTTYPE.BLEED:
					case eEFFECTTYPE.POISON:
						TriLogger.Log("target:"+targetid+","+dotdamages.ContainsKey(targetid));
						if(dotdamages.ContainsKey(targetid))
						{
							dotdamages[targetid] += ainfo.m_damage;
						}
						else
						{
							dotdamages.Add(targetid,ainfo.m_damage);
						}
						break;
					case eEFFECTTYPE.HEAL_OVER_TIME:
						if(hotheals.ContainsKey(targetid))
						{
							hotheals[targetid] += ainfo.m_damage;
						}
						else
						{
							hotheals.Add(targetid,ainfo.m_damage);
						}
						break;
					}
				}
			}


			float dealy=0.0f;

			foreach(KeyValuePair<byte,uint> info in dotdamages)
			{
				// Dot and Hot apply the summed totals, and the scores follow in the same order.
				m_units[info.Key].Dot(info.Value);

				PlayDotScore(info.Key,info.Value,false,dealy);

				dealy+=0.1f;
			}

			foreach(KeyValuePair<byte,uint> info in hotheals)
			{
				m_units[info.Key].Hot(info.Value);

				PlayHealScore(info.Key,info.Value,false,dealy);

				dealy+=0.1f;
			}
		}


		/// <summary>
		/// Drops faint balls through the controller of the target side's obelisk, passing the
		/// target's body position and the attacker's arena position. The count is half the faint
		/// value, truncated, with at least one ball: 5 drops 2, and 1 drops 1. Nothing drops
		/// outside arena mode, for a value of 0, when that obelisk is already faint, or when it has
		/// no controller.
		/// </summary>
		private void DropFaintBallsForArena(byte attacker,byte target,byte faintParam)
		{
            if(!IsArena)
            {
                return;
            }

            if(faintParam == 0)
			{
				return;
			}

			if(m_units[GetObeliskFromTeam(target)].IsFaint())
			{
				return;
			}

			if(!ArenaFaintBallController.ContainsKey(GetObeliskFromTeam(target)))
			{
				return;
			}

			Vector3 attckerpos = m_units[attacker].ArenaPosition;
			Vector3 targetpos = m_units[target].GetNodeTransform(eMODELNODES.BODY).position;

			byte dropcount = (byte)((float)faintParam/2.0f);
			if(dropcount == 0)
			{
				dropcount = 1;
			}

			ArenaFaintBallController[GetObeliskFromTeam(target)].DropBalls(targetpos,attckerpos,dropcount);
		}

		/// <summary>
		/// Throws if the team was not filled at the last turn end, since UpdateNextTurnInfo leaves
		/// the dictionary empty until then.
		/// </summary>
		public override bool IsFormationPrivaVanForTeam(eTEAM team)
		{
			return m_CurrentTurnInfo.IsPrivaVanCombo[team];
		}

		/// <summary>
		/// Counts as invoked only when the team's combo entry is a DIRECT_DAMAGE result; CRITICAL,
		/// INVALID and MISS entries return false.
		/// </summary>
		public override bool IsInvokedPrivaVanForTeam(eTEAM team)
		{
			if(arenaDamageInfo.privavanDamages.ContainsKey(team)==false)
			{
				return false;
			}

			if(arenaDamageInfo.privavanDamages[team].damage.m_effecttype != eEFFECTTYPE.DIRECT_DAMAGE)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns the effect id from the effect manager, or 0 when the unit is unknown.
		/// </summary>
		public override ushort PlayPrivavanComboEffectCenterForArena(byte targetid,ushort effectId)
		{
			if(!m_units.ContainsKey(targetid))
			{
				return 0;	
			}

			return m_effectManager.AddEffect(new EffectArgs(effectId,m_units[targetid].UnitObject.transform,Vector3.zero,EffectScale.BATTLE));
		}

		/// <summary>
		/// Shows the combo command panel over obelisk. All three lane lists are first reset to the
		/// ELEMENT0 icon. Then each character on the attacking side whose combo motion is active
		/// plays its action and fills the list for its UI lane. The attacking side is the enemy
		/// team when obelisk is the friendly one, otherwise the local team. The panel removes
		/// itself when tween0 ends.
		/// </summary>
		public override void PlayPrivavanInvokeAction(byte obelisk,bool IsPrivavan)
		{
			ushort id = m_uiManager.addGroup(
					"UI/Battle/Component/pre_Grp_PrivavanSkill3D", 
			m_uiids[eUIID.BATTLE] ,
					string.Empty);

			Art_GameObjectList list = m_uiManager.getTransform(id).GetComponent<Art_GameObjectList>();


			List<PlayerController> controllers = new List<PlayerController>();
			if(obelisk == GetFriendObelisk())
			{
				controllers = new List<PlayerController>(GetEnemiesController());
			}
			else
			{
				controllers = new List<PlayerController>(GetPlayersController());
			}

			// Lists list0 to list2 are reset first, so lanes with no active model show the default
			// icon with the second icon and text hidden.
			for(int lane=0;lane<=2;lane++)
			{
				Art_GameObjectList obj = list.FindByName("list"+lane).GetComponent<Art_GameObjectList>();

				if(obj==null) continue;

				obj.FindByName("icon0").GetComponent<UISprite>().spriteName = UICorrespondTable.Instance.CommandIcon[eUICommand.ELEMENT0];
				obj.FindByName("icon1").SetActive(false);
				obj.FindByName("text0").SetActive(false);
			}
			

			foreach(PlayerController controller in controllers)
			{
				foreach(PlayerModel model in controller.characters.Values)
				{
					if(model.IsPrivavanMotionActive)
				{
					Art_GameObjectList obj;

					switch(controller.userinfo.uilane)
					{
					case eUILANE.CENTER:
						obj = list.FindByName("list0").GetComponent<Art_GameObjectList>();
						break;
					case eUILANE.LEFT:
						obj = list.FindByName("list1").GetComponent<Art_GameObjectList>();
						break;
					case eUILANE.RIGHT:
						obj = list.FindByName("list2").GetComponent<Art_GameObjectList>();
						break;
					// A model whose controller has a UI lane other than center, left or right is
					// skipped.
					default:
							continue;
					}

						model.PlayPrivavanAction(IsPrivavan);
						model.ShowPrivavanCommand(obj);
					}


        
				}
				
			}
			// The panel is placed at the obelisk's GUI position.
			m_uiManager.setWorldPosition(id,GetGUIPos(m_units[obelisk].UnitObject));

			list.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play(()=>
			{
				m_uiManager.remove(id);
			});
		}

		/// <summary>
		/// Applies the team's combo damage from the turn results to its target, then shows a score
		/// that matches the result type, with no delay.
		/// </summary>
		public override void PrivavanComboExecForTeam(eTEAM team)
		{
			if(arenaDamageInfo.privavanDamages.ContainsKey(team) == false)
			{
				return;
			}

			var leftHp = m_units[arenaDamageInfo.privavanDamages[team].npcid].Damaged(arenaDamageInfo.privavanDamages[team].damage.m_damage);

			// A sleeping target wakes on the combo hit.
			if(m_units[arenaDamageInfo.privavanDamages[team].npcid].Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON))
			{
				m_units[arenaDamageInfo.privavanDamages[team].npcid].DeBuffOff(eEFFECTTYPE.SLEEP_ON);
			}

			switch(arenaDamageInfo.privavanDamages[team].damage.m_effecttype)
			{
			case eEFFECTTYPE.CRITICAL:
			case eEFFECTTYPE.DIRECT_DAMAGE:

				PlayDamageScore(arenaDamageInfo.privavanDamages[team].npcid,
				                arenaDamageInfo.privavanDamages[team].damage.m_effecttype,
				              	eSUBATTRIBUTE.NONE,
				              	eMARKCATEGORY.NONE,
				              	arenaDamageInfo.privavanDamages[team].damage.m_damage,
				              	false,
				              	0.0f,
				              	leftHp!=0);


				                break;

			case eEFFECTTYPE.INVALID:
				PlayInvalidScore(arenaDamageInfo.privavanDamages[team].npcid,eMARKCATEGORY.NONE,false,0.0f);
				break;

			case eEFFECTTYPE.RESISTANCE:
			case eEFFECTTYPE.MISS:
				PlayMissScore(arenaDamageInfo.privavanDamages[team].npcid,false,0.0f);
				break;


			}
		}


		/// <summary>
		/// Wires received protocols to DelivaryProtocol and starts the stage's BGM.
		/// </summary>
		protected override void OnAddEvent()
		{
			m_pear.OnRecvProtocol = DelivaryProtocol;

			G.audioManager.PlayBGM(arenaData.boss_bgm ,1.0f);
		}
		/// <summary>
		/// Loading starts from WAITING_LOAD_DATA, which LoadStageData advances.
		/// </summary>
		protected override void OnInitializeEvent()
		{
			m_stageState = eSTAGESTATE.WAITING_FOR_LOAD;
			m_loadState = eSTAGELOADSTATE.WAITING_LOAD_DATA;
		}

		protected override void OnLateUpdateEvent()
		{
			//通信中
			
			if (m_pear.IsConnected == true) m_pear.tick();
			
			// Chat is updated every frame, before the stage state is handled.
			if(m_raidBattleChat!=null) m_raidBattleChat.LateUpdate();

			switch (m_stageState)
			{

			// When the first turn start arrives, the battle UI and local gauges are shown and a
			// new arena PhaseController runs the first turn from its beginning.
			case eSTAGESTATE.WAITING_PUSH_FIRSTTURN:
				if(m_CurrentTurnInfo.m_IsPushFirstTurnStartReceive)
				{
					TriLogger.LogW("State:Playing FirstTurn!!");
					m_uiManager.setActive(m_uiids[eUIID.BATTLE],true);
					PlayerHpBuffGauge.SetActive(GetMyPlayerController().characters.Keys.ToList(),true);
					
					ActiveBossWaitUI(false);
					m_battle = new PhaseController(ePHASETYPE.ARENA);
					m_battle.Start();

					m_stageState = eSTAGESTATE.PLAYING;
				}
				break;
			// Runs for one frame. It cleans effects and gauges and removes the battle panel, then
			// opens the result screen when a win or loss is known; otherwise it goes straight to
			// release.
			case eSTAGESTATE.WAITING_FOR_RESULT_ARENA:
				if(m_effectManager != null)
				{
					m_effectManager.CleanUp();
				}
				if(m_spriteEffectManager != null)
				{
					m_spriteEffectManager.CleanUp();
				}
				if (PlayerHpBuffGauge != null)
				{
					PlayerHpBuffGauge.CleanUp();
				}
				m_uiManager.remove(m_uiids[eUIID.BATTLE]);
				if(m_stageResult != eSTAGERESULT.NONE)
				{
					arenaBattleResultData = new UIArenaBattleResultData(arenaResult);
					arenaResultControl = new ArenaBattleResultController(arenaBattleResultData);
					m_stageState = eSTAGESTATE.WAITING_FOR_RESULT_ARENA_RESPONSE;
				}
				else
				{
					m_stageState = eSTAGESTATE.WAITING_FOR_RELEASE_ARENA;
				}
				break;
			// Waits for the result screen to finish, then restores the normal screen sleep
			// setting.
			case eSTAGESTATE.WAITING_FOR_RESULT_ARENA_RESPONSE:
                if(arenaResultControl != null)
                {
                    arenaResultControl.OnLateUpdate();
                }
                if (arenaResultControl == null || arenaResultControl.IsDone == true)
				{
					Screen.sleepTimeout = SleepTimeout.SystemSetting;
					m_stageState = eSTAGESTATE.WAITING_FOR_RELEASE_ARENA;
				}

				break;
			case eSTAGESTATE.WAITING_FOR_RELEASE_ARENA:

				// Chat returns to lobby mode before the quest screen loads.
				G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_SetLobbyChatMode);

				LoadTaskManager.Load(
					new LoadTask.LoadSetting(
						this,
						new QuestTask(new QuestTask.EntryArgs(LANRIVEX.Tables.Mission.eLINK.FROM_ARENA))
					)
				);
				
				// Setting NONE keeps the load from being started again on the next frame.
				m_stageState = eSTAGESTATE.NONE;
				break;
			// A battle end takes priority over a next turn: its dialog leads to GotoResult and the
			// ending scene. Otherwise, a next turn starts a PhaseController that skips
			// ArenaUpdateNextTurnInfo, reopens the battle UI and closes any open command input.
			case eSTAGESTATE.WAITING_FOR_NEXT_TURN:
				if(G.g_stageTask.m_IsPushGameEndReceive)
				{
					ActiveBossWaitUI(false);
                    G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString(330686), () =>
					{
						GotoResult();
					});

					// This state holds the stage until the player closes the dialog.
					m_stageState = eSTAGESTATE.WAITING_FOR_REJOIN_WAIT_FOR_RESULT_DIALOG;
				}
				else if(G.g_stageTask.m_CurrentTurnInfo.m_IsPushNextTurnReceive)
				{
					SendDebugString("State:Playing NextTurn" + m_CurrentTurnInfo.m_CurrentTurn + " Start!!");
					m_uiManager.setActive(m_uiids[eUIID.BATTLE] , true);
					ActiveBossWaitUI(false);
					m_battle = new PhaseController(ePHASETYPE.ARENA);
					m_battle.Skip(typeof(ArenaUpdateNextTurnInfo));
					m_battle.Start();

					m_stageState = eSTAGESTATE.PLAYING;

					// The header shows the turn before m_CurrentTurn; for example, turn 5 is shown
					// as 4.
					BattleHeader.UpdateNowTurn((byte)(m_CurrentTurnInfo.m_CurrentTurn - 1));
					
					BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.OPEN);

					m_enemies.EndCommandInput();
					CommandInput.EndCommandInput();

					PlayerHpBuffGauge.SetActive(GetMyPlayerController().characters.Keys.ToList(),true);

				}
				break;
			}
		}

		protected override void OnLateDirection()
		{
			m_LeadLog.LateUpdate();

			if(m_raidBattleChat!=null) m_raidBattleChat.LateUpdate();
		}

		/// <summary>
		/// Disconnects only a live socket, and cleans up the result controller if one was made.
		/// </summary>
		protected override void OnReleaseEvent()
		{
			if (m_pear.IsConnected == true)
			{
				m_pear.Disconnect();
			}

			if(arenaResultControl != null)
			{
				arenaResultControl.Cleanup();
			}

		}

		/// <summary>
		/// Messages are ignored until loading completes. Outgoing chat is sent as an arena protocol
		/// and returns true. Incoming chat from a blocked user is dropped; any other incoming chat
		/// is shown in the battle chat and posted to the chat task with the sender's face and hair.
		/// </summary>
		protected override object HandleMessageEvent(Message message)
		{
			if(m_loadState != eSTAGELOADSTATE.LOAD_COMPLETE) return null;
			switch(message.ID)
			{
				case MessageID_SendBattleChat:
				{

					ProtocolArenaSendChat request = new ProtocolArenaSendChat();
					request.message = (string)message.param;

					m_pear.Send(request);

					return true;
				}

                case MessageID_ReceiveBattleChat:

                    ReceiveChatMessageArgument argument = (ReceiveChatMessageArgument)message.param;

                    // The sender is looked up by lane on the local team.
                    if(G.BlockListModel.IsBlockUser(GetPlayerFromLane((eLANETYPE)argument.lane).userinfo.friendcode)) return null;

					m_raidBattleChat.RecieveBattleChat(GetPlayerFromLane((eLANETYPE)argument.lane).userinfo.uilane,
                                                       argument.message );

					BattleChatMessageArgument chatMessageArgument = new BattleChatMessageArgument();
                    PlayerController controller = GetPlayerFromLane((eLANETYPE)argument.lane);

                    // Face and hair come from the member's leader-class character.
                    PlayerModel model = controller.GetCharacterForClass(controller.userinfo.leader);

                    chatMessageArgument.friendCode = controller.userinfo.friendcode;
                    chatMessageArgument.name = controller.userinfo.username;
                    chatMessageArgument.hairCode = model.HairId;
                    chatMessageArgument.faceCode = model.FaceId;
                    chatMessageArgument.message = argument.message;
                    chatMessageArgument.time = argument.time;

                    G.taskScheduler.PostMessage(TaskType.ChatTask, 
					                            ChatTask.MessageID_AddBattleMessage,
                                                chatMessageArgument);


					return null;

				default:
				return null;
			}
		}

		/// <summary>
		/// Hides the header, battle panel and local gauges and shows the wait UI. OnLateUpdateEvent
		/// shows them again when a turn starts.
		/// </summary>
		protected override void SetWaiting()
		{
			BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.CLOSE);
			m_uiManager.setActive(m_uiids[eUIID.BATTLE],false);
			PlayerHpBuffGauge.SetActive(GetMyPlayerController().characters.Keys.ToList(),false);
			ActiveBossWaitUI(true);
		}

		/// <summary>
		/// Starts the ending scene, which chains through OnEndDirection into the result states.
		/// </summary>
		protected override void GotoResult()
		{
			PlayBossDieDirection();
		}

		/// <summary>
		/// The release case in OnLateUpdateEvent loads the quest screen on a later frame.
		/// </summary>
		public override void GotoLobby()
		{
			m_stageState = eSTAGESTATE.WAITING_FOR_RELEASE_ARENA;
			m_isPushEnd = true;
		}

        /// <summary>
        /// Sets chat to lobby mode and hides it, then loads the unread reward screen with a result
        /// built from the unread data.
        /// </summary>
        private void GotoUnreadRewardAndLobby(UnreadArenaResult unreadResult)
        {
			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_SetLobbyChatMode);

			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_SetActiveChat, false);
			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_SetActiveChatLog, false);

			ArenaResultInfo info = new ArenaResultInfo();
			info.Set(unreadResult.Win);
			ArenaResultData data = new ArenaResultData(unreadResult, info);

			LoadTaskManager.Load(
				new LoadTask.LoadSetting(
					this,
					new ArenaUnreadRewordTask(new ArenaUnreadRewordTask.EntryArgs(data))
				)
			);
        }

		/// <summary>
		/// Sends a rejoin after reconnecting. RESPONSE_REJOIN_ROOM then returns the stage to
		/// waiting for the next turn.
		/// </summary>
		protected override  void RejoinRequest()
		{
			ProtocolArenaRequestRejoinRoom request = new ProtocolArenaRequestRejoinRoom();
			request.friendCode = G.UserInfo.FriendCode;
			request.groupId = (uint)m_args.m_arenaGroupId;
			m_pear.Send(request);
			m_stageState = eSTAGESTATE.WAITING_FOR_REJOIN_REQUEST;
		}
		/// <summary>
		/// Shows the waiting UI and reconnects. On failure, a force retire goes out and the message
		/// leads to the lobby. On success, the RECONNECT_RESPONSE event later triggers
		/// RejoinRequest.
		/// </summary>
		protected override void ReconnectRequest()
		{
			SetWaiting();
			if(!m_pear.Reconnect())
			{
				ApiArenaForceRetire request = new ApiArenaForceRetire();
				request.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED,null,null);
				WebRequestManager.WebRequest(request);

				G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString(3), () =>
				{
					GotoLobby();
				});
			}
			else
			{
				m_stageState = eSTAGESTATE.WAITING_FOR_RECONNECT;
			}
		}

		/// <summary>
		/// Reconnecting is offered only while the battle is playing or waiting for a turn, the
		/// first turn or a reconnect.
		/// </summary>
		protected override bool  IsReconnect()
		{
			if(m_stageState == eSTAGESTATE.PLAYING) return true;
			if(m_stageState == eSTAGESTATE.WAITING_PUSH_FIRSTTURN) return true;
			if(m_stageState == eSTAGESTATE.WAITING_FOR_NEXT_TURN) return true;
			if(m_stageState == eSTAGESTATE.WAITING_FOR_RECONNECT) return true;
			return false;
		}


		/// <summary>
		/// RECONNECT_RESPONSE serves two cases: during a reconnect it sends the rejoin, and
		/// otherwise it lets loading send the join request. INTER_ERROR offers a reconnect while
		/// the battle is running and has not ended. In any other case it force retires, disconnects
		/// and sends the player to the lobby.
		/// </summary>
		protected override void HandleNetworkEvent(Message message)
		{
			switch(message.ID)
			{
				case (ushort)NETWORK_POSTMESSAGE.RECONNECT_RESPONSE:
					if(m_stageState == eSTAGESTATE.WAITING_FOR_RECONNECT)
					{
						RejoinRequest();
					}
					else
					{
						m_loadState = eSTAGELOADSTATE.WAITING_REQUEST_JOIN_ROOM;
					}
					break;
				case (ushort)NETWORK_POSTMESSAGE.INTER_ERROR:
					if(IsReconnect() && !m_IsPushGameEndReceive)
					{
                        G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString(330683), () =>
						{
							ReconnectRequest();
						});
						// The dialog state holds the stage until the player agrees to reconnect.
						m_stageState= eSTAGESTATE.WAITING_FOR_RECONNECT_DIALOG;
					}
					else
					{
						ApiArenaForceRetire request = new ApiArenaForceRetire();
						request.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED,null,null);
						WebRequestManager.WebRequest(request);
                        G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString(3), () =>
						{
							GotoLobby();
						});
						// CRITICAL_ERROR matches no case in OnLateUpdateEvent, and the socket is
						// closed at once.
						m_stageState = eSTAGESTATE.CRITICAL_ERROR;
						m_pear.Disconnect();
					}
					break;
			}
		}

		/// <summary>
		/// Copies a member's target, cost and NPC flag from the server summary. The name plate is
		/// rewritten only when the name has changed.
		/// </summary>
		private void UpdatePlayerInfo(PlayerController player,ProtocolUserSummary summary)
		{
			player.setTarget(summary.targetLocalNpcId);
			if(player.userinfo.username != summary.name)
			{
				player.userinfo.username = summary.name;
				m_pnameobjs[player.userinfo.lane].SetUserName(summary.name);
			}

			player.NowCost = summary.cost;
			player.userinfo.isNpc = summary.isNpc;
		}
		/// <summary>
		/// Resets m_CurrentTurnInfo for the turn in arenaNextTurnInfo. It sets the new turn number
		/// and skill cost, clears every received flag and button state, and recreates every
		/// per-turn dictionary. It also moves the shuffle reload counter one step toward 0. Then
		/// each team's members, front characters and kill count are refreshed, with summaries 0, 1
		/// and 2 going to CENTER, LEFT and RIGHT.
		/// </summary>
		public override void UpdateNextTurnInfo()
		{
			// Seeded with the current millisecond, a value from 0 to 999.
			m_CurrentTurnInfo.m_Random = new MersenneTwister(DateTime.Now.Millisecond);
			m_CurrentTurnInfo.m_CurrentTurn = arenaNextTurnInfo.NextTurn;
			m_CurrentTurnInfo.m_CurrentSkillCost = arenaNextTurnInfo.NextSkillCost;

			arenaFaintRecovers = new List<byte>();

			m_CurrentTurnInfo.CurrentPlayerDamageNums = new Dictionary<byte, int>();

			m_CurrentTurnInfo.m_IsPushNextTurnReceive = false;
			m_CurrentTurnInfo.m_IsPushRevivalStartReceive = false;
			m_CurrentTurnInfo.m_IsResponseRevivalReceive = false;
			m_CurrentTurnInfo.m_IsPushRevivalReceive = false;
			m_CurrentTurnInfo.m_IsPushTurnEndReceive = false;
			m_CurrentTurnInfo.m_IsPushTurnStartReceive = false;

			m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.NONE;
			m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.NONE;
			
			m_CurrentTurnInfo.m_IsFirstTurn = false;
			
			m_CurrentTurnInfo.PhaseTransition = ePHASE_TRANSITION.NONE;
			
			// Recreating the decided command dictionaries here is what lets PUSH_COMMAND_DECIDED
			// add each caster once per turn.
			m_CurrentTurnInfo.DecidedCommands = new Dictionary<byte, ProtocolSkill>();
			m_CurrentTurnInfo.EnemyDecidedCommands = new Dictionary<byte, ProtocolSkill>();

			// OnPushShuffle sets this to 3, so the counter reaches 0 after three turn updates.
			if(m_CurrentTurnInfo.ShuffleReloadTurn > 0)
			{
				m_CurrentTurnInfo.ShuffleReloadTurn--;
			}

			m_CurrentTurnInfo.CurrentBets = new Dictionary<eLANETYPE, List<eLANETYPE>>();
			m_CurrentTurnInfo.EnemyBets = new Dictionary<eLANETYPE, List<eLANETYPE>>();
			m_CurrentTurnInfo.IsPrivaVanCombo = new Dictionary<eTEAM, bool>();


			m_CurrentTurnInfo.ReservedCommands = new Dictionary<eUILANE, PlayerSkill>();
			m_CurrentTurnInfo.EnemyReservedCommands = new Dictionary<eUILANE, PlayerSkill>();

			// Teams the client does not have are skipped.
			foreach(KeyValuePair<eTEAM,ProtocolTeamNextTurn> info in arenaNextTurnInfo.NextTeamInfo)
			{
				if(!Teams.ContainsKey(info.Key)) continue;

				UpdatePlayerInfo(Teams[info.Key].Members[eLANETYPE.CENTER],info.Value.userSummaries[0]);
				UpdatePlayerInfo(Teams[info.Key].Members[eLANETYPE.LEFT],info.Value.userSummaries[1]);
				UpdatePlayerInfo(Teams[info.Key].Members[eLANETYPE.RIGHT],info.Value.userSummaries[2]);

				Teams[info.Key].FrontNpcIDs[eLANETYPE.CENTER] = info.Value.front.center;
				Teams[info.Key].FrontNpcIDs[eLANETYPE.LEFT] = info.Value.front.left;
				Teams[info.Key].FrontNpcIDs[eLANETYPE.RIGHT] = info.Value.front.right;

 			

				// The kill count is the sum over the three lanes; for example, 2, 0 and 1 give 3.
				Teams[info.Key].KillCount = (ushort)(info.Value.killInfo.center + info.Value.killInfo.left + info.Value.killInfo.right);
				if(info.Key == myTeam)
				{
					BattleHeader.BattleStatus.UpdateKillCount(
						Teams[info.Key].KillCount
					);
				}
				else
				{
					BattleHeader.BattleStatus.UpdateEnemyKillCount(
						Teams[info.Key].KillCount
					);
				}




			}
		}

		/// <summary>
		/// Overwrites the obelisk's HP, max HP, weakness state, buffs and debuffs from the server,
		/// then updates the header gauge and status panel. The friendly obelisk uses BLUE and the
		/// enemy RED.
		/// </summary>
		private void UpdateObeliskHpBuff(ObeliskInfo Obelisk,ProtocolObeliskInfo nextObeliskInfo)
		{
			if(!m_units.ContainsKey(Obelisk.NpcID))
			{
				return;
			}
			UnitModel model = m_units[Obelisk.NpcID];

			TriLogger.Log("now: "+model.Param.Hp+","+model.Param.Attributes.max_hp+","+model.Param.NowWeakStat);
			// The values are set directly rather than played as damage; the values before and
			// after are logged.
			model.Param.Hp = nextObeliskInfo.enemy.hp;
			model.Param.Attributes.max_hp = nextObeliskInfo.enemy.maxHp;
			model.Param.NowWeakStat = (eWEAKNESSSTAT)nextObeliskInfo.enemy.weaknessStat;
			TriLogger.Log("now: "+model.Param.Hp+","+model.Param.Attributes.max_hp+","+model.Param.NowWeakStat);


			List<Buff> buffs = new List<Buff>();
			foreach(BuffAndDebuffParameter param in nextObeliskInfo.enemy.buffs)
			{
				buffs.Add(new Buff(param));

			}
			List<DeBuff> debuffs= new List<DeBuff>();
			// Each list is built from its own field.
			foreach(BuffAndDebuffParameter param in nextObeliskInfo.enemy.debuffs)
			{
				debuffs.Add(new DeBuff(param));

			}

			model.CheckBuff(buffs);
			model.CheckDeBuff(debuffs);


			TriLogger.LogW("----obelisk:" + Obelisk.NpcID +"," + model.IsFaint() + "," + nextObeliskInfo.faint);
			BattleHeaderPvPComponent.eTeamColor color = BattleHeaderPvPComponent.eTeamColor.RED;

			if(Obelisk.NpcID == GetFriendObelisk())
			{
				color = BattleHeaderPvPComponent.eTeamColor.BLUE;
			}

			BattleHeader.UpdatePvPGauge(color,model.Param.LeftHpRatio());
			BattleHeader.UpdateTired(color,model.Param.LeftTiredRatio());

			if(Obelisk.NpcID == GetFriendObelisk())
			{
				BattleHeader.BattleStatus.UpdatePvPInfo(
					GetMyTeam().KillCount,
					model.Param.LeftTiredRatio(),
					model.Param.LeftHpRatio());
			}
			else
			{
				BattleHeader.BattleStatus.UpdateEnemyPvPInfo(
					GetEnemyTeam().KillCount,
					model.Param.LeftTiredRatio(),
					model.Param.LeftHpRatio());
			}
		}

		/// <summary>
		/// Applies the obelisk's life and faint state. A server HP of 0 or less starts the dying
		/// motion once. A living obelisk takes its faint turns and tiredness. It gains the faint
		/// effect when the server reports faint, and drops it and returns to its idle motion when
		/// the model was faint but the server no longer is.
		/// </summary>
		private void UpdateObeliskState(ObeliskInfo Obelisk,ProtocolObeliskInfo nextObeliskInfo)
		{

			if(!m_units.ContainsKey(Obelisk.NpcID))
			{
				return;
			}
			Obelisk.UpdateObeliskInfo(nextObeliskInfo);

			UnitModel model = m_units[Obelisk.NpcID];

				// Dying starts only once, even if the server keeps reporting 0 HP.
				if (nextObeliskInfo.enemy.hp <= 0)
				{
					if (!model.IsDead())
					{
						model.Dying();
					}
				}





			// Faint and tiredness values are kept only for a living obelisk.
			if(!model.IsDead())
			{



				model.Param.NowFaintTurn = nextObeliskInfo.faintRemainingTurn;
				model.Param.NowTiredness = nextObeliskInfo.tiredness;

				TriLogger.Log("faint:" + model.Param.NowFaintTurn);
				TriLogger.Log("tired:" + model.Param.NowTiredness);

				//エフェクトの切り替えなど
				if(nextObeliskInfo.faint)
				{
					// The effect id is kept per obelisk, so the effect is added once and can be
					// removed on recovery.
					if(!m_faintEffectID.ContainsKey(Obelisk.NpcID))
					{	



						m_faintEffectID.Add(Obelisk.NpcID,m_effectManager.AddEffect(new EffectArgs(4145, model,Vector3.zero,EffectScale.BATTLE)));
						m_enemies.PlayFaintDirection();
					}

					// Only the enemy obelisk's faint tints the field.
					if(Obelisk.NpcID == G.g_stageTask.GetEnemyObelisk())
					{
						m_fieldModel.SetTargetColor(eBGCOLOR.FAINT);
					}
				}

				//フェイント状態からかいふく
				if(model.IsFaint() && !nextObeliskInfo.faint)
				{
					// A tier with a nonzero idle animation id uses it; an id of 0 falls back to
					// CheckBreakStat.
					TriLogger.Log("faint recover!!!!!");

					if(GetObelisk(Obelisk.NpcID).Tier.idle_animation_id != 0)
					{
						model.SetIdleMotion((eUNITMOTION)GetObelisk(Obelisk.NpcID).Tier.idle_animation_id);
					}
					else
					{
						model.CheckBreakStat();
					}

					model.Fighting();

					if(m_faintEffectID.ContainsKey(Obelisk.NpcID))
					{
						m_effectManager.RemoveEffect(m_faintEffectID[Obelisk.NpcID]);
						m_faintEffectID.Remove(Obelisk.NpcID);
					}

					// The field colour is reset only when the enemy obelisk recovers.
					if(Obelisk.NpcID == G.g_stageTask.GetEnemyObelisk())
					{
						m_fieldModel.ResetColor();
					}
				}
			}


			BattleHeaderPvPComponent.eTeamColor color = BattleHeaderPvPComponent.eTeamColor.RED;

			if(Obelisk.NpcID == GetFriendObelisk())
			{
				color = BattleHeaderPvPComponent.eTeamColor.BLUE;
				BattleHeader.BattleStatus.UpdatePvPInfo(
					GetMyTeam().KillCount,
					model.Param.LeftTiredRatio(),
					model.Param.LeftHpRatio());
			}
			else
			{
				BattleHeader.BattleStatus.UpdateEnemyPvPInfo(
					GetEnemyTeam().KillCount,
					model.Param.LeftTiredRatio(),
					model.Param.LeftHpRatio());
			}

			BattleHeader.UpdatePvPGauge(color,model.Param.LeftHpRatio());
			BattleHeader.UpdateTired(color,model.Param.LeftTiredRatio());
		}

		/// <summary>
		/// HP and buffs are applied before the state, both from the same server data.
		/// </summary>
		private void UpdateObeliskInfo(ObeliskInfo Obelisk,ProtocolObeliskInfo nextObeliskInfo)
		{
			UpdateObeliskHpBuff(Obelisk,nextObeliskInfo);
			UpdateObeliskState(Obelisk,nextObeliskInfo);

		}

		/// <summary>
		/// Brings one character in line with the server. HP of 0 or less kills a living character,
		/// positive HP revives a dead one through Rebirth, and otherwise HP is simply set. Buffs,
		/// debuffs and the HP barrier are then checked against the server's lists.
		/// </summary>
		private void UpdateCharacterInfo(PlayerModel character,ProtoCharacterForTurnEnd nextCharacterParam)
		{
			TriLogger.Log("now maxhp:" + character.Param.Attributes.max_hp);
			if (character.Param.Attributes.max_hp != nextCharacterParam.maxHp)
			{
				character.Param.Attributes.max_hp = nextCharacterParam.maxHp;
			}
			TriLogger.Log("after maxhp:" + character.Param.Attributes.max_hp);

			TriLogger.Log("now hp: "+character.Param.Hp);
			if(nextCharacterParam.hp <= 0 && !character.IsDead())
			{
				character.Dying();
			}
			else if(character.IsDead() && nextCharacterParam.hp > 0)
			{
				character.Rebirth(nextCharacterParam.hp,nextCharacterParam.maxHp);
			}
			else
			{
				character.Param.Hp = nextCharacterParam.hp;
			}
			TriLogger.Log("after hp: "+character.Param.Hp);


			List<Buff> buffs = new List<Buff>();
			foreach(BuffAndDebuffParameter param in nextCharacterParam.buffs)
			{
				buffs.Add(new Buff(param));

			}
			List<DeBuff> debuffs= new List<DeBuff>();
			foreach(BuffAndDebuffParameter param in nextCharacterParam.debuffs)
			{
				debuffs.Add(new DeBuff(param));

			}

			character.CheckBuff(buffs);
			character.CheckDeBuff(debuffs);
			// The barrier is set from its current and max values.
			character.CheckBarrier(nextCharacterParam.hpBarrier.current,nextCharacterParam.hpBarrier.max);

		}

		/// <summary>
		/// State pass of the next-turn update: each team's obelisk faint and life state, then the
		/// local player's skills and command buttons.
		/// </summary>
		private void ForceUpdateTeamInfoForState(Dictionary<eTEAM,ProtocolTeamNextTurn> nextTeamInfo)
		{
			foreach(KeyValuePair<eTEAM,ProtocolTeamNextTurn> info in nextTeamInfo)
			{
				if(!Teams.ContainsKey(info.Key)) continue;

				UpdateObeliskState(Teams[info.Key].Obelisk,info.Value.obelisk);

			}

			GetMyPlayerController().setSkills(arenaNextTurnInfo.NextCommandInfo);
			CommandInput.UpdateButton(GetMyPlayerController());
		}

		/// <summary>
		/// HP and buff pass of the next-turn update: each known character, each obelisk's HP and
		/// buffs, then the gauges and status panels per team.
		/// </summary>
		private void ForceUpdateTeamInfoForHpBuff(Dictionary<eTEAM,ProtocolTeamNextTurn> nextTeamInfo)
		{
			foreach(KeyValuePair<eTEAM,ProtocolTeamNextTurn> info in nextTeamInfo)
			{
				if(!Teams.ContainsKey(info.Key)) continue;

				foreach(KeyValuePair<eLANETYPE,List<ProtoCharacterForTurnEnd>> cinfo in info.Value.characterInfo.characters)
				{
					// Lanes or npc ids the client does not have are skipped.
					if(!Teams[info.Key].Members.ContainsKey(cinfo.Key)) continue;

					foreach(ProtoCharacterForTurnEnd pinfo in cinfo.Value)
					{
						if(!Teams[info.Key].Members[cinfo.Key].characters.ContainsKey(pinfo.localNpcId)) continue;

						UpdateCharacterInfo(Teams[info.Key].Members[cinfo.Key].characters[pinfo.localNpcId],pinfo);
					}
				}

				UpdateObeliskHpBuff(Teams[info.Key].Obelisk,info.Value.obelisk);
				PlayerHpBuffGauge.UpdatePlayerStatus(Teams[info.Key].Members);

				if(info.Key == myTeam)
				{
					BattleHeader.BattleStatus.UpdateBattleStatus(GetPlayersController());
				}
				else
				{
					BattleHeader.BattleStatus.UpdateEnemiesBattleStatus(GetEnemiesController());	
				}
			}
		}

		public override void ForceUpdateNextTurnParameter()
		{
			ForceUpdateTeamInfoForState(arenaNextTurnInfo.NextTeamInfo);
		}

		public override void ForceUpdateHpBuff()
		{
			ForceUpdateTeamInfoForHpBuff(arenaNextTurnInfo.NextTeamInfo);
		}

		/// <summary>
		/// Returns every living unit to its idle stance for the next turn. A non-faint obelisk
		/// takes its tier idle animation, or CheckBreakStat when that id is 0. Each unit then
		/// leaves its guard pose, or otherwise starts fighting.
		/// </summary>
		public override void UpdateNextTurnReady()
		{
			foreach(UnitModel model in m_units.Values)
			{
				if(model.IsDead())
				{
					continue;
				}

				if(model.LocalNpcID == Teams[myTeam].Obelisk.NpcID ||
				   model.LocalNpcID == Teams[enemyTeam].Obelisk.NpcID)
				{
					if(model.LocalNpcID == Teams[myTeam].Obelisk.NpcID)
					{
						if(!model.IsFaint())
						{
							if(Teams[myTeam].Obelisk.Tier.idle_animation_id != 0)
							{
								model.SetIdleMotion((eUNITMOTION)Teams[myTeam].Obelisk.Tier.idle_animation_id);
							}
							else
							{
								model.CheckBreakStat();
							}
						}
					}

					if(model.LocalNpcID == Teams[enemyTeam].Obelisk.NpcID)
					{
						if(!model.IsFaint())
						{
							if(Teams[enemyTeam].Obelisk.Tier.idle_animation_id != 0)
							{
								model.SetIdleMotion((eUNITMOTION)Teams[enemyTeam].Obelisk.Tier.idle_animation_id);
							}
							else
							{
								model.CheckBreakStat();
							}
						}
					}
				}

				if(model.IsGuardPose())
				{
					model.GuardOut();
				}
				else
				{

					// Ids below 10 at an HP ratio of 0.2 or less, for example 0.15, switch to the
					// TIRED idle before fighting; 0.25 keeps the current idle.
					if(model.LocalNpcID < 10 && model.Param.LeftHpRatio()<=0.2f)
					{
						model.SetIdleMotion(eUNITMOTION.TIRED);
					}

					model.Fighting();
				}

			}
		}

		/// <summary>
		/// Target changes are allowed until the target is decided. Each change moves the marker,
		/// sets the local target and sends a reserved target for the current turn.
		/// </summary>
		public override void OnChangeTarget(byte LocalNpcID)
		{
			switch(m_CurrentTurnInfo.m_TargetButtonState)
			{
				case eTARGETBUTTONSTATE.NONE:
				case eTARGETBUTTONSTATE.RESERVED:
					m_enemies.ChangeTarget(GetMyPlayerController().userinfo.uilane,GetMyPlayerController().m_target,LocalNpcID);
					GetMyPlayerController().setTarget(LocalNpcID);

					ProtocolArenaSendReservedTarget request = new ProtocolArenaSendReservedTarget();
					request.turn = m_CurrentTurnInfo.m_CurrentTurn;
					request.localNpcId = LocalNpcID;

					m_pear.Send(request);

					m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.RESERVED;
					break;
			}
		}

		/// <summary>
		/// Only a reserved target can be decided. The decision is sent once and blocks any further
		/// changes.
		/// </summary>
		public override void OnDecidedTarget( )
		{
			switch(m_CurrentTurnInfo.m_TargetButtonState)
			{
				case eTARGETBUTTONSTATE.RESERVED:
					m_enemies.TargetDecided(GetMyPlayerController().m_target);

					ProtocolArenaSendDecidedTarget request = new ProtocolArenaSendDecidedTarget();
					request.turn = m_CurrentTurnInfo.m_CurrentTurn;
					request.localNpcId = GetMyPlayerController().m_target;

					m_pear.Send(request);
					m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.DECIDED;
					break;
			}
		}

		/// <summary>
		/// Redraws the stored targets of every other friend and every enemy, skipping targets no
		/// longer in m_units. The local player's own target is left alone.
		/// </summary>
		public override void SetOtherPlayerTarget()
		{
			foreach(PlayerController controller in Teams[myTeam].Members.Values)
			{
				if(controller.userinfo.isMine) continue;

				
				if(!m_units.ContainsKey(controller.m_target)) continue;

				m_enemies.ChangeTarget(controller.userinfo.uilane,
				0,
				controller.m_target);
				controller.setTarget(controller.m_target);

				TargetLine.SetNode(controller.userinfo.lane,TargetLineComponent.eObject.END,m_units[controller.m_target].GetNodeTransform(eMODELNODES.BODY).gameObject);
				TargetLine.SetActive(controller.userinfo.lane,true);

			}
			foreach(PlayerController controller in Teams[enemyTeam].Members.Values)
			{

				if(!m_units.ContainsKey(controller.m_target)) continue;

				controller.setTarget(controller.m_target);
					
				TargetLine.SetEnemyNode(controller.userinfo.lane,TargetLineComponent.eObject.END,m_units[controller.m_target].GetNodeTransform(eMODELNODES.BODY).gameObject);
				TargetLine.SetEnemyActive(controller.userinfo.lane,true);

			}
		}

		public override void SendDebugString(string str)
		{
			TriLogger.Log(str);
		}


		/// <summary>
		/// Ignored while a shuffle plays or once the skill is decided. Otherwise it reserves the
		/// skill, shows its cost, marks the class for the next exchange and sends the reservation
		/// to the server.
		/// </summary>
		public override void OnPushCommand(byte LocalNpcID,Damage.eSKILL_POSITION Position)
		{

			//遷移中は押せないように
			if(IsPlayingShuffle)
			{
				return;	
			}

			switch(G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState)
			{
				case eSKILLBUTTONSTATE.NONE:
				case eSKILLBUTTONSTATE.RESERVED:

					GetMyPlayerController().ReservedCommand(LocalNpcID,Position);

					// ReserveButton returns the skill's cost, which the footer shows against the
					// player's current cost.
					byte cost = CommandInput.ReserveButton(LocalNpcID,Position);

					BattleFooter.SelectCost(GetMyPlayerController().NowCost,cost);

					m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.RESERVED;

					CommandInput.SetExchangeNext(m_units[LocalNpcID].Param.ClassCode);


					ProtocolArenaSendReservedCommand request = new ProtocolArenaSendReservedCommand();
					request.turn = m_CurrentTurnInfo.m_CurrentTurn;
					request.localNpcId = LocalNpcID;
					request.position = (byte)Position;

					m_pear.Send(request);

					break;
				case eSKILLBUTTONSTATE.DECIDED:
					break;
			}
		}

		/// <summary>
		/// Sends one decided command per entry in the local player's decided set and makes each one
		/// the character's current skill. Cost is spent once, using the skill of the last entry
		/// handled, and then the button locks as DECIDED.
		/// </summary>
		public override void OnPushCommandDecided()
		{
			//遷移中は押せないように
			if(IsPlayingShuffle)
			{
				return;	
			}

	
			switch(G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState)
			{
				case eSKILLBUTTONSTATE.RESERVED:
					m_enemies.CommandDecided();

					Dictionary <byte,Damage.eSKILL_POSITION> decidedInfo = GetMyPlayerController().GetDeciedSkill();

					if(decidedInfo == null)
					{
						TriLogger.Log("no decied");
						return;
					}

					BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.CLOSE);

					PlayerSkill skill = new PlayerSkill();
					foreach(KeyValuePair<byte,Damage.eSKILL_POSITION> info in decidedInfo)
					{
						ProtocolArenaSendDecidedCommand request = new ProtocolArenaSendDecidedCommand();
						request.turn = m_CurrentTurnInfo.m_CurrentTurn;
						request.localNpcId = info.Key;
						request.position = (byte)info.Value;

						m_pear.Send(request);
						TriLogger.Log("decied:"+info.Key+","+info.Value);

						GetMyPlayerController().characters[info.Key].m_NowSkill = GetMyPlayerController().getSkill(info.Key,info.Value);

						skill = GetMyPlayerController().characters[info.Key].m_NowSkill;

						CommandInput.SetExchangeNext(GetMyPlayerController().characters[info.Key].Param.ClassCode);
					}



					BattleFooter.UseCost(GetMyPlayerController().NowCost,skill.skillParam.skill_cost);

					// The controller's own cost is reduced after the footer shows the spend.
					GetMyPlayerController().UseCost(skill.skillParam.skill_cost);

					CommandInput.DecidedButton();
					m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.DECIDED;

					break;
			}
		}

		/// <summary>
		/// Sends a bet request for the member in that UI lane when IsBet allows it; the reply comes
		/// back as RESPONSE_BET.
		/// </summary>
		public override void OnPushBet(eUILANE UILane)
		{
			if(IsBet(UILane))
			{
				ProtocolArenaRequestBet request = new ProtocolArenaRequestBet();
				request.turn = m_CurrentTurnInfo.m_CurrentTurn;
				request.lane =(byte)GetPlayerFromUI(UILane).userinfo.lane;

				m_pear.Send(request);

				GetMyPlayerController().IsSendBet=true;
			}
		}

		public override bool IsBet(eUILANE UILane)
		{
			return GetMyPlayerController().IsBet(UILane);
		}

		public override void OnPushGiveup()
		{
		}

		/// <summary>
		/// Locks input with IsPlayingShuffle, sends the shuffle, resets the skill choice and the
		/// selected cost, and starts a three-turn reload counter that UpdateNextTurnInfo counts
		/// down. This method does not release the lock.
		/// </summary>
		public override void OnPushShuffle()
		{
			//シャッフル中の押しを抑制
			if (IsPlayingShuffle == true) return;
			//押した後のロック
			IsPlayingShuffle = true;

			ProtocolArenaSendShuffle request = new ProtocolArenaSendShuffle();
			request.turn = m_CurrentTurnInfo.m_CurrentTurn;
			m_pear.Send(request);
			GetMyPlayerController().ShuffleStart();
			m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.NONE;
			BattleFooter.SelectCost(GetMyPlayerController().NowCost,0);	

			m_CurrentTurnInfo.ShuffleReloadTurn=3;

			BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.CLOSE);
			BattleFooter.SetShuffleReloadTurn(m_CurrentTurnInfo.ShuffleReloadTurn);
		}

		public override void FinishTurnEnd()
		{
			ProtocolArenaSendFinishTurnEnd request = new ProtocolArenaSendFinishTurnEnd();
			request.turn = G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn;

			m_pear.Send(request);
		}

		public override void NextReady()
		{
			ProtocolArenaSendReady request = new ProtocolArenaSendReady();
			request.turn = m_CurrentTurnInfo.m_CurrentTurn;
			m_pear.Send(request);
		}

		/// <summary>
		/// The battle end comes from the server's PUSH_BATTLE_END rather than from this check.
		/// </summary>
		protected override bool JudgeGameEnd()
		{
			return false;
		}

		/// <summary>
		/// If the first turn's ready signal has not been sent, the opening scene plays with the
		/// stage held at NONE, so PUSH_FIRSTTURN_START is ignored while it runs. Otherwise the
		/// screen fades in straight to waiting for the next turn.
		/// </summary>
		protected override void StartPlaying()
		{
            G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_SetActiveChat, true);

			if(m_CurrentTurnInfo.m_IsFirstTurn && !m_CurrentTurnInfo.m_IsSendFirstReady)
			{
				m_stageState = eSTAGESTATE.NONE;
				G.dataloadManager.StartCoroutine(EntryDirection(new System.Action(OnEndDirection)));
			}
			else
			{
				ArenaCameraChange(eARENACAMERAINDEX.DEFAULT);
				LoadTaskManager.FadeIn();
				SetWaiting();
				m_stageState = eSTAGESTATE.WAITING_FOR_NEXT_TURN;
			}
		}

		/// <summary>
		/// The team getters return null, or 0 for ids, until the join reply has built Teams.
		/// </summary>
		public override PlayerController GetMyPlayerController()
		{
			if(Teams == null) return null;
			if(!Teams.ContainsKey(myTeam)) return null;

			return Teams[myTeam].Mine;
		}

		public override List<PlayerController> GetPlayersController()
		{
			if(Teams == null) return null;
			if(!Teams.ContainsKey(myTeam)) return null;

			return Teams[myTeam].Members.Values.ToList();
		}

		public override byte GetMyPlayerFrontCharacterID()
		{
			if(Teams == null) return 0;
			if(!Teams.ContainsKey(myTeam)) return 0;
			return Teams[myTeam].FrontNpcIDs[Teams[myTeam].Mine.userinfo.lane];
		}

		public override TeamInfo GetMyTeam()
		{
			if(Teams == null) return null;
			if(!Teams.ContainsKey(myTeam)) return null;

			return Teams[myTeam];
		}

		public override TeamInfo GetEnemyTeam()
		{
			if(Teams == null) return null;
			if(!Teams.ContainsKey(enemyTeam)) return null;

			return Teams[enemyTeam];
		}

		public override List<PlayerController> GetEnemiesController()
		{
			if(Teams == null) return null;
			if(!Teams.ContainsKey(enemyTeam)) return null;

			return Teams[enemyTeam].Members.Values.ToList();
		}

		public override byte GetFriendObelisk()
		{
			if(Teams == null) return 0;
			if(!Teams.ContainsKey(myTeam)) return 0;

			return Teams[myTeam].Obelisk.NpcID;
		}
		public override byte GetEnemyObelisk()
		{
			if(Teams == null) return 0;
			if(!Teams.ContainsKey(enemyTeam)) return 0;

			return Teams[enemyTeam].Obelisk.NpcID;
		}

		public override PlayerController GetEnemyPlayerFromUI(eUILANE uilane)
		{
			if(Teams == null) return null;
			if(!Teams.ContainsKey(enemyTeam)) return null;


			foreach(PlayerController value in Teams[enemyTeam].Members.Values)
			{
				if(value.userinfo.uilane == uilane)
				{
					return value;
				}
			}
			return null;
		}

		/// <summary>
		/// Searches every character of both teams for the npc id and returns that character's
		/// controller, or null when none matches.
		/// </summary>
		public override PlayerController GetPlayerController(byte npcid)
		{
			foreach(TeamInfo team in Teams.Values)
			{
				foreach(PlayerController value in team.Members.Values)
				{
					foreach(PlayerModel model in value.characters.Values)
					{
						if(model.LocalNpcID == npcid)
						{
							return value;
						}
					}
				}
			}
			return null;
		}
		public override PlayerController GetPlayerFromUI(eUILANE uilane)
		{
			if(Teams == null) return null;
			if(!Teams.ContainsKey(myTeam)) return null;


			foreach(PlayerController value in Teams[myTeam].Members.Values)
			{
				if(value.userinfo.uilane == uilane)
				{
					return value;
				}
			}
			return null;
		}

		public override PlayerController GetPlayerFromLane(eLANETYPE lane)
		{
			if(Teams == null) return null;
			if(!Teams.ContainsKey(myTeam)) return null;
			if(!Teams[myTeam].Members.ContainsKey(lane)) return null;

			return Teams[myTeam].Members[lane];
		}

		public override PlayerController GetEnemyPlayerFromLane(eLANETYPE lane)
		{
			if(Teams == null) return null;
			if(!Teams.ContainsKey(enemyTeam)) return null;
			if(!Teams[enemyTeam].Members.ContainsKey(lane)) return null;

			return Teams[enemyTeam].Members[lane];
		}


		/// <summary>
		/// Copies the keys into a new list for the caller.
		/// </summary>
		List<byte> GetCommandLocalNpcIDList()
		{
			List<byte> localnpcs = new List<byte>();
			foreach(byte localnpcid in m_CurrentTurnInfo.DecidedCommands.Keys)
			{
				localnpcs.Add(localnpcid);
			}

			return localnpcs;
		}

		/// <summary>
		/// Dead characters are ignored; any living character still acting makes the check true.
		/// </summary>
		bool IsCheckAction(List<PlayerController> controllers)
		{
			foreach(PlayerController controller in controllers)
			{
				foreach(PlayerModel model in controller.characters.Values)
				{
					if(model.IsDead())
					{
						continue;
					}

					if(model.IsAction())
					{
						return true;
					}
				}
			}
			return false;
		}

		public override bool IsAction()
		{
			if(IsCheckAction(G.g_stageTask.GetPlayersController()))
			{
				return true;
			}
			if(IsCheckAction(G.g_stageTask.GetEnemiesController()))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Resets the exchange display, moves both teams to their current arena positions and marks
		/// the local front class again.
		/// </summary>
		public override void Exchange()
		{
			CommandInput.ResetExchange();
			foreach(var pair in Teams)
			{
				pair.Value.UpdateArenaPosition(m_arenaIntervalGroup,pair.Key == myTeam);
			}

			CommandInput.SetExchangeFront(GetMyTeam().GetMyFrontClassCode());
		}

		public override bool IsObeliskAction()
		{
			if (m_units[GetFriendObelisk()].IsAction()) return true;
			if (m_units[GetEnemyObelisk()].IsAction()) return true;

			return false;
		}

		/// <summary>
		/// Returns the ObeliskInfo for either obelisk id, or null for any other id.
		/// </summary>
		public override ObeliskInfo GetObelisk(byte npcid)
		{
			if(GetFriendObelisk() == npcid)
			{
				return Teams[myTeam].Obelisk;
			}
			if(GetEnemyObelisk() == npcid)
			{
				return Teams[enemyTeam].Obelisk;
			}
			return null;
		}

		/// <summary>
		/// Maps a unit to its side's obelisk id. Local team members give the friendly obelisk, any
		/// other id gives the enemy one, and the result is 0 before the teams exist.
		/// </summary>
		public byte GetObeliskFromTeam(byte npcid)
		{
			if(GetMyTeam() == null) return 0;
			if(GetEnemyTeam() == null) return 0;

			if(GetMyTeam().IsMyTeamMember(npcid))
			{
				return GetFriendObelisk();
			}
			return GetEnemyObelisk();
		}

		/// <summary>
		/// Returns the bet list for a lane on the caster's side, or a new empty list when that lane
		/// has none.
		/// </summary>
		public override List<eLANETYPE> GetBetInfo(eLANETYPE lane,byte localNpcID)
		{
			if(Teams[myTeam].IsMyTeamMember(localNpcID))
			{
				if(!m_CurrentTurnInfo.CurrentBets.ContainsKey(lane))
				{
					return new List<eLANETYPE>();
				}

				return m_CurrentTurnInfo.CurrentBets[lane];
			}
			else
			{
				if(!m_CurrentTurnInfo.EnemyBets.ContainsKey(lane))
				{
					return new List<eLANETYPE>();
				}

				return m_CurrentTurnInfo.EnemyBets[lane];
			}
		}

		public override bool IsMyTeamMember(byte LocalNpcID)
		{
			return Teams[myTeam].IsMyTeamMember(LocalNpcID);
		}

		public override eTEAM GetMyTeamID()
		{
			return myTeam;
		}

		public override eTEAM GetEnemyTeamID()
		{
			return enemyTeam;
		}

		/// <summary>
		/// Returns 0 until the first turn's damage info arrives.
		/// </summary>
		public override byte GetMyTeamGuardNum()
		{
			if(arenaDamageInfo==null)
			{
				return 0;
			}
			return arenaDamageInfo.MyTeamGuardNum;
		}

		public override byte GetEnemyTeamGuardNum()
		{
			if(arenaDamageInfo == null)
			{
				return 0;
			}
			return arenaDamageInfo.EnemyTeamGuardNum;
		}

		public override Transform GetMyTeamLane(eLANETYPE lane)
		{
			if(!PlayerRoots.ContainsKey(lane))
			{
				return null;
			}

			return PlayerRoots[lane].transform;
		}

		public override Transform GetEnemyTeamLane(eLANETYPE lane)
		{
			if(!EnemyRoots.ContainsKey(lane))
			{
				return null;
			}

			return EnemyRoots[lane].transform;
		}
		public override GameObject GetMyTeamTargetNode(eLANETYPE lane)
		{
			if(!PlayerTargetNodes.ContainsKey(lane))
			{
				return null;
			}
			return PlayerTargetNodes[lane];
		}
		public override GameObject GetEnemyTeamTargetNode(eLANETYPE lane)
		{
			if(!EnemyTargetNodes.ContainsKey(lane))
			{
				return null;
			}
			return EnemyTargetNodes[lane];
		}
		/// <summary>
		/// Replaces the camera root entry with the object returned after attaching the group's
		/// animations.
		/// </summary>
		public override void LoadCameraAnimations(ushort cameraGroupId)
		{
			m_objs[eGOBJID.MAINCAMERAROOT] = PrefabLoader.ArenaCameraAnimationAttach(cameraGroupId,m_objs[eGOBJID.MAINCAMERAROOT]);
		}

		public override List<string> GetPreRequiredBundles()
		{
			var bundles = new List<string>();
			bundles.Add("arena_" + NyIDParser.StageStringFromID(m_stageid) + ".unity3d");
			return bundles;
		}

		/// <summary>
		/// Lists one model bundle per distinct npc model, plus the level bundle for the boss model
		/// id. The regex strips a trailing underscore, three digits, underscore and two digits, so
		/// variants share a bundle; for example, np_abc_012_34 becomes np_abc. The Contains check
		/// keeps each name once.
		/// </summary>
		public override List<string> GetRequiredBundles()
		{
			var bundles = new List<string>();
			var data = ArenaData.Get(m_stageid);

			string stageStringFromID = NyIDParser.StageStringFromID(m_stageid);
			m_dbNpcTable = Tables.Npc.LoadFromCsv("Arena/" + stageStringFromID + "/nt" + stageStringFromID);
            foreach(LANRIVEX.Tables.Npc npcdb in m_dbNpcTable.Values)
            {
                string bundleName = "np_" + NyIDParser.NpcStringFromID(npcdb.modelid);
                bundleName = Regex.Replace(bundleName, "_[0-9][0-9][0-9]_[0-9][0-9]$", string.Empty);

                if (bundles.Contains(bundleName + ".unity3d") == false)
                {
                    bundles.Add(bundleName + ".unity3d");
                }
            }
            ushort mapID = data.boss_model_id;
            bundles.Add("level_" + NyIDParser.LevelStringFromMapID(mapID) + ".unity3d");
			return bundles;
		}
	}
}
