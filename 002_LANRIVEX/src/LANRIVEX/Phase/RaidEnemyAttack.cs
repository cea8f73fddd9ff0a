/*
 * Plays the boss's attacks for the turn. Commands are dequeued from DamageInfo.m_bossCommands, the
 * boss ground object turns toward each command's lane, and the caster runs it. The next command
 * waits until the unit at key 100 stops acting. After each command, CommandEndEvent ends the
 * shield effects listed for that lane and may start a faint direction. When the queue runs out,
 * dead region enemies break and hand over their drops, and a last faint check runs. All three
 * methods share the same skip checks (a received win, a boss already faint, certain faint scenes),
 * so a skipped phase reports finished right away.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LANRIVEX.Units;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Controller;
using LANRIVEX.Managers;
namespace LANRIVEX.Phase
{
	public class RaidEnemyAttack : PhaseBase
	{
		/// <summary>
		/// Timer used only by the faint direction (4 seconds) and the no-attack wait (1 second).
		/// </summary>
		float waitTime;
		bool isFaintDirection;
		bool isNoAttack;
		bool isShowLeadLog;
		/// <summary>
		/// Set by the lead-log callback; a faint direction cannot finish until it is true.
		/// </summary>
		bool isFinishLeadLog;
		
		/// <summary>
		/// True once a command has started (or a skill-0 turn was handled), so LateUpdate waits for
		/// the boss's action before doing more.
		/// </summary>
		bool isAction;
		
		/// <summary>
		/// Command in progress; null between commands and once the queue is done.
		/// </summary>
		Command command;

		public RaidEnemyAttack ()
		{
		}

		public void Awake() 
		{
			if(G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN){ return; }
			waitTime = 0f;
			isFaintDirection = false;
			isShowLeadLog = false;
			isFinishLeadLog = false;
			isNoAttack = false;
			isAction = false;
			
			// If the game end was received with no boss commands left, the phase is skipped
			// without setting the phase or camera.
			if (G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_DamageInfo.m_bossCommands.Count <= 0)
			{
				return;
			}
			if (G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].IsFaint())
			{
				return;
			}
			// A faint that occurred with one of these scene values skips the whole attack phase.
			if(G.g_stageTask.m_CurrentTurnInfo.m_IsFaintOccurred)
			{
				if(G.g_stageTask.m_CurrentTurnInfo.m_FaintScene == 171
				|| G.g_stageTask.m_CurrentTurnInfo.m_FaintScene == 172
				|| G.g_stageTask.m_CurrentTurnInfo.m_FaintScene == 173
				|| G.g_stageTask.m_CurrentTurnInfo.m_FaintScene == 166) { return; }
			}
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.ENEMYATTACK;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase+":Awake");

			// No boss commands but no game end: the phase just shows the boss camera for 1 second.
			if (G.g_stageTask.m_DamageInfo.m_bossCommands.Count <= 0)
			{
				isNoAttack = true;
				waitTime = 1f;
			}

			G.g_stageTask.CameraChange(eCAMERAINDEX.BOSS_ATTACK);

			// While charging, gaze markers and lanes are hidden for the attack; IsFinished turns
			// them back on. An idle_flag of 1 switches the boss to the FIGHTING idle motion.
			if(G.g_stageTask.m_CurrentTurnInfo.m_IsCharging)
			{
			    G.g_stageTask.m_enemies.SetActiveGazeMarker(false);
				foreach(var w_lane in G.g_stageTask.gazeLanes.Values) {
					w_lane.SetActive(false);
				}
				if(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.idle_flag == 1) {
					G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].SetIdleMotion(eUNITMOTION.FIGHTING);
					G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Fighting();
				}
			}
			command = null;
		}

		/// <summary>
		/// Acts only when a faint occurred with exactly this scene value. It then plays the faint
		/// camera, ball, boss faint and tired gauge, and chooses the break-down panel for 179 or
		/// the guard-down panel otherwise. It sets a 4-second wait and returns whether it started.
		/// </summary>
		private bool FaintDirection(byte scene)
		{
			if(G.g_stageTask.m_CurrentTurnInfo.m_IsFaintOccurred && G.g_stageTask.m_CurrentTurnInfo.m_FaintScene == scene)
			{
				G.g_stageTask.CameraChange(eCAMERAINDEX.FAINT_SUCCESS);
				G.g_stageTask.m_faintBallController.EvaporateBall();
				G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].StartFaint();
				G.g_stageTask.m_enemies.InstantUpdateBossTired(G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Param.LeftTiredRatio());
				
				G.g_stageTask.m_enemies.PlayFaintDirection();
				if(scene == 179) {
					G.g_stageTask.m_spriteEffectManager.AddEffect(new SpriteEffectArgs("UI/Battle/Component/pre_Pnl_breakDown",G.g_uiCamera.transform));
				} else {
					G.g_stageTask.m_spriteEffectManager.AddEffect(new SpriteEffectArgs("UI/Battle/Component/pre_Pnl_guardDown",G.g_uiCamera.transform));
				}
				waitTime = 4f;
				isFaintDirection = true;
				return true;
			}
			return false;
		}

		private void CommandEndEvent() 
		{
			// Stopping tweens on the boss ground first keeps the 0.3-second rotation from
			// overriding the angle set below.
			iTween.Stop(G.g_stageTask.m_objs[eGOBJID.BOSS_GROUND]);
			if(command==null){ return; }
			// Under NOMOVE_ALL the boss keeps its rotation and Lane; otherwise it snaps to the
			// attack angle and takes the command's lane.
			if(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.skill_target_pattern != eTARGETPATTERN.NOMOVE_ALL) {
				G.g_stageTask.m_objs[eGOBJID.BOSS_GROUND].transform.eulerAngles = G.g_stageTask.getEnemyAttackAngles((eLANETYPE)command.m_lane);
			}
			// Each lane has its own shield-end key and faint scene: CENTER 167, LEFT 168, RIGHT
			// 169.
			switch ((eLANETYPE)command.m_lane)
			{
			    //中央領域
				case eLANETYPE.CENTER:
					if(G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds.ContainsKey((byte)167)) {
						foreach(ShieldEndDetail w_shieldEnd in G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds[(byte)167])
						{
							G.g_stageTask.m_units[w_shieldEnd.m_npcid].ShieldOff(w_shieldEnd.m_effecttype);
						}
					}
					FaintDirection(167);
					if(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.skill_target_pattern != eTARGETPATTERN.NOMOVE_ALL) {
						G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Lane = eLANETYPE.CENTER;
					}
					break;
			    //左側
				case eLANETYPE.LEFT:
					if(G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds.ContainsKey((byte)168)) {
						foreach(ShieldEndDetail w_shieldEnd2 in G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds[(byte)168])
						{
							G.g_stageTask.m_units[w_shieldEnd2.m_npcid].ShieldOff(w_shieldEnd2.m_effecttype);
						}
					}
					FaintDirection(168);
					if(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.skill_target_pattern != eTARGETPATTERN.NOMOVE_ALL) {
						G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Lane = eLANETYPE.LEFT;
					}
					break;
			    //右側
				case eLANETYPE.RIGHT:
					if(G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds.ContainsKey((byte)169)) {
						foreach(ShieldEndDetail w_shieldEnd in G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds[(byte)169])
						{
							G.g_stageTask.m_units[w_shieldEnd.m_npcid].ShieldOff(w_shieldEnd.m_effecttype);
						}
					}
					FaintDirection(169);

					if(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.skill_target_pattern != eTARGETPATTERN.NOMOVE_ALL) {
						G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Lane = eLANETYPE.RIGHT;
					}
					break;
			}
			command = null;
		}
		
		public void LateUpdate() 
		{
			if(G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN){ return; }
            // During a faint direction or a no-attack wait, this method only counts down.
            if(isFaintDirection)
            {
                waitTime -= Time.deltaTime;
                return;
            }
			if(isNoAttack)
			{
				waitTime -= Time.deltaTime;
                return;
			}
			// The same skip checks as Awake run again every frame, so a skipped phase never
			// dequeues.
			if (G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_DamageInfo.m_bossCommands.Count <= 0)
			{
				return;
			}
			if (G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].IsFaint())
			{
				return;
			}
			if(G.g_stageTask.m_CurrentTurnInfo.m_IsFaintOccurred)
			{
				if(G.g_stageTask.m_CurrentTurnInfo.m_FaintScene == 171
				|| G.g_stageTask.m_CurrentTurnInfo.m_FaintScene == 172
				|| G.g_stageTask.m_CurrentTurnInfo.m_FaintScene == 173
				|| G.g_stageTask.m_CurrentTurnInfo.m_FaintScene == 166) { return; }
			}

			// A started command blocks until the unit at key 100 stops acting; then its end event
			// runs before anything else.
			if(isAction)
			{
				if(G.g_stageTask.m_units[(byte)100].IsAction())
				{
					return;
				}
				if(command!=null)
				{
					CommandEndEvent();
				}
				
				// With the queue empty, each dead region enemy that has not broken yet is broken.
				// Its drops move to the drop controller and the stage total, then DropNum is
				// zeroed so they are not counted twice.
				if (G.g_stageTask.m_DamageInfo.m_bossCommands.Count <= 0)
				{
					foreach(var w_enemy in G.g_stageTask.m_enemyGroupList)
					{
						if(w_enemy.Param.IsRegion()&&w_enemy.IsDead()&&!w_enemy.isBreakEffect)
						{
							w_enemy.RegionBreak(false);
							if(w_enemy.Param.DropNum>0)
							{
								G.g_stageTask.m_regionBreakDropController.AddDropItem(w_enemy.LocalNpcID,w_enemy.Param.DropNum);
								G.g_stageTask.m_dropNum+=w_enemy.Param.DropNum;
								w_enemy.Param.DropNum=0;
							}
						}
					}
					// If scene 179 matches, a faint direction starts; if not, command is null and
					// the queue is empty, so IsFinished returns true.
					FaintDirection(179);
					return;
				}
			}
			// In the flow Awake sets up, this runs only with a non-empty queue. The empty cases
			// are caught above by the game-end check, isNoAttack or the isAction branch.
			command = G.g_stageTask.m_DamageInfo.m_bossCommands.Dequeue();
            
			isAction = false;
			// Skill id 0 only turns the boss to face the lane, with no action, and clears command.
			// The next command, or the empty-queue handling, follows at once.
			if(command.m_skillid == 0)
			{
				if(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.skill_target_pattern != eTARGETPATTERN.NOMOVE_ALL) {
					G.g_stageTask.m_objs[eGOBJID.BOSS_GROUND].transform.eulerAngles = G.g_stageTask.getEnemyAttackAngles((eLANETYPE)command.m_lane);
				}
				command = null;
				isAction = true;
				LateUpdate();
				return;
			}
			
			// The boss turns over 0.3 seconds toward the lane's idle angle while the caster runs
			// the command.
			if(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.skill_target_pattern != eTARGETPATTERN.NOMOVE_ALL) {
				iTween.RotateTo(G.g_stageTask.m_objs[eGOBJID.BOSS_GROUND], iTween.Hash("rotation", G.g_stageTask.getEnemyIdleAngles((eLANETYPE)command.m_lane), "time", 0.3f, "easetype", iTween.EaseType.linear));
			}
			G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
			
			isAction = true;
		}

		/// <summary>
		/// Callback given to the lead log entry; it lets IsFinished finish a faint direction.
		/// </summary>
		private void FinishLeadLog()
		{
			isFinishLeadLog = true;
		}

		public bool IsFinished()
		{
			if(G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN){ return true; }
            // When a timed wait ends, the camera returns to default. A faint adds its lead log
            // entry once and waits for the callback before reporting finished.
            if((isFaintDirection && waitTime <= 0) || (isNoAttack && waitTime <=0))
            {
				G.g_stageTask.CameraChange(eCAMERAINDEX.DEFAULT);
				if(isFaintDirection&&!isShowLeadLog)
				{
					G.g_stageTask.m_LeadLog.Add(new LeadLogArgs(LANRIVEX.Tables.String.ConvertString(75770), FinishLeadLog));
					isShowLeadLog = true;
				}
				if(isFaintDirection &&!isFinishLeadLog)
				{
					return false;
				}
                return true;
            }
	
			if (G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_DamageInfo.m_bossCommands.Count <= 0)
			{
				return true;
			}
			if (G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].IsFaint())
			{
				return true;
			}
			if(G.g_stageTask.m_CurrentTurnInfo.m_IsFaintOccurred)
			{
				if(G.g_stageTask.m_CurrentTurnInfo.m_FaintScene == 171
				|| G.g_stageTask.m_CurrentTurnInfo.m_FaintScene == 172
				|| G.g_stageTask.m_CurrentTurnInfo.m_FaintScene == 173
				|| G.g_stageTask.m_CurrentTurnInfo.m_FaintScene == 166) { return true; }
			}
			// Finished once the queue is empty and no command is in progress. It restores the gaze
			// markers and lanes hidden in Awake, sets the tier's idle animation, and clears any
			// dropped faint ball.
			if (G.g_stageTask.m_DamageInfo.m_bossCommands.Count <= 0 && command==null)
			{
				if(G.g_stageTask.m_CurrentTurnInfo.m_IsCharging)
				{
			    	G.g_stageTask.m_enemies.SetActiveGazeMarker(true);
					foreach(var w_lane in G.g_stageTask.gazeLanes.Values) {
						w_lane.SetActive(true);
					}
					if(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.idle_flag == 1) {
						G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].SetIdleMotion((eUNITMOTION)G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.idle_animation_id);
						G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Fighting();
					}
				}
		        if (G.g_stageTask.m_faintBallController.IsDropedBall()) {
		            G.g_stageTask.m_faintBallController.ClearanceBallForBoss();
			    }
				G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase+":Finished");
				return true;
			}
			else
				return false;
		}
	}
}
