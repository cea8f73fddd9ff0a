/*
 * Plays the boss's charged skill from the damage info's chargeSkillInfo and waits five seconds.
 * IsFinished then settles the results: shields for key 166 go off, dead regions are broken and
 * their drops collected, and the boss either enters a faint direction or returns to a fighting
 * idle. Awake also clears the gaze markers, the gaze lanes and the turn's charging flags, and
 * LateUpdate only counts the wait down. A WIN game-end push or a skill id of 0 skips all of this,
 * and the phase finishes on the first check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Controller;
using LANRIVEX.Managers;
using LANRIVEX.Task;
using LANRIVEX.Units;
using StringTable = LANRIVEX.Tables.String;

namespace LANRIVEX.Phase
{
	public class RaidChargeSkill : PhaseBase
	{
		private float waitTime;
		/// <summary>
		/// Set once a faint direction starts; the next time the wait runs out, IsFinished takes the
		/// short branch that only restores the default camera.
		/// </summary>
		private bool isFaintDirection;

		/// <summary>
		/// Idle motion given to the boss after the charge skill, keyed by tier_camera_id; for
		/// example, 4243 gives SCOLD, and ids not listed fall back to FIGHTING.
		/// </summary>
		private Dictionary<ushort, eUNITMOTION> cameraids = new Dictionary<ushort, eUNITMOTION>
		{
			{ 4241, eUNITMOTION.RAPID },
			{ 4242, eUNITMOTION.SLASH },
			{ 4243, eUNITMOTION.SCOLD },
			{ 4244, eUNITMOTION.POSE },
			{ 4288, eUNITMOTION.RAPID },
			{ 4289, eUNITMOTION.RAPID },
		};
		
		public void Awake()
		{
			// クリア時と召喚時は演出がズレるので早抜け.
			if (G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
			{
				waitTime = 0.0f;
				return;
			}

			if(G.g_stageTask.m_DamageInfo.m_chargeSkillInfo.m_skillid == 0)
			{
				waitTime = 0.0f;
				return;
			}

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.CHARGESKILL;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			G.g_stageTask.CameraChange(eCAMERAINDEX.CHARGE_ATTACK);

			// Reset here rather than before the early exits because, in those cases, IsFinished
			// returns before reading it.
			isFaintDirection = false;
			
			Command command = G.g_stageTask.m_DamageInfo.m_chargeSkillInfo;
			G.g_stageTask.m_units[command.m_casterid].UseCommand(command);

			G.g_stageTask.m_enemies.SetActiveGazeMarker(false);
			foreach (GameObject go in G.g_stageTask.gazeLanes.Values)
			{
				GameObject.Destroy(go);
			}
			G.g_stageTask.gazeLanes.Clear();

			waitTime = 5.0f;
			
			// 初期化.
			G.g_stageTask.m_CurrentTurnInfo.m_IsCharging = false;
			G.g_stageTask.m_CurrentTurnInfo.m_ChargingSkill = 0;
		}

		public void LateUpdate()
		{
			// クリア時と召喚時は演出がズレるので早抜け.
			if (G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
			{
				return;
			}

			if (G.g_stageTask.m_DamageInfo.m_chargeSkillInfo.m_skillid == 0)
			{
				return;
			}

			// waitTime may drop below zero; IsFinished only checks for a value of zero or less.
			waitTime -= Time.deltaTime;
		}
		
		/// <summary>
		/// フェイント演出.
		/// </summary>
		/// <returns>フェイントが起こったかどうか.</returns>
		private bool FaintDirection()
		{
			// A faint counts only when the faint scene is 166; otherwise any dropped faint ball is
			// cleared for the boss and false is returned.
			if (G.g_stageTask.m_CurrentTurnInfo.m_IsFaintOccurred && G.g_stageTask.m_CurrentTurnInfo.m_FaintScene == 166)
			{
				G.g_stageTask.CameraChange(eCAMERAINDEX.FAINT_SUCCESS);

				G.g_stageTask.m_faintBallController.EvaporateBall();
				G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].StartFaint();
				// 分かりやすくするためにダイレクト反映.
				G.g_stageTask.m_enemies.InstantUpdateBossTired(G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Param.LeftTiredRatio());
				G.g_stageTask.m_enemies.PlayFaintDirection();
				var args = new SpriteEffectArgs("UI/Battle/Component/pre_Pnl_guardDown", G.g_uiCamera.transform);
				G.g_stageTask.m_spriteEffectManager.AddEffect(args);

				// とりあえず待ち時間を長くしておく.
				waitTime = 5.0f;
				
				isFaintDirection = true;

				return true;
			}
			else if (G.g_stageTask.m_faintBallController.IsDropedBall())
			{
				G.g_stageTask.m_faintBallController.ClearanceBallForBoss();
			}

			return false;
		}

		public bool IsFinished()
		{
			// 配信, クリア時と召喚時は演出がズレるので演出省略.
			if (G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
			{
				return true;
			}

			if (G.g_stageTask.m_DamageInfo.m_chargeSkillInfo.m_skillid == 0)
			{
				return true;
			}

			// This block runs at most twice: once when the first wait ends, and once more after a
			// faint direction's extra five seconds.
			if (waitTime <= 0.0f)
			{
				if(!isFaintDirection)
				{
					if (G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds.ContainsKey(166))
					{
						foreach (var e in G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds[166])
						{
							G.g_stageTask.m_units[e.m_npcid].ShieldOff(e.m_effecttype);
						}
					}

					foreach (var enemy in G.g_stageTask.m_enemyGroupList)
					{
						// The same region break as in RaidAttack, but with RegionBreak(false) and
						// without the sprite effect or an extra wait.
						if (enemy.Param.IsRegion() && enemy.IsDead() && !enemy.isBreakEffect)
						{
					        enemy.RegionBreak(false);

							if (enemy.Param.DropNum > 0)
							{
								// ドロップ
								G.g_stageTask.m_regionBreakDropController.AddDropItem(enemy.LocalNpcID, enemy.Param.DropNum);
								G.g_stageTask.m_dropNum += enemy.Param.DropNum;
								// ドロップアイテムなかったことにする
								enemy.Param.DropNum = 0;
							}
						}
					}

					// A faint direction restarts the wait, so the phase stays open for another
					// five seconds.
					if (FaintDirection())
					{
						return false;
					}

					if (cameraids.ContainsKey(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.tier_camera_id))
					{
						G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].SetIdleMotion(cameraids[G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.tier_camera_id]);
						G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Fighting();
					}
					else
					{
						G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].SetIdleMotion(eUNITMOTION.FIGHTING);
						G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Fighting();
					}
				}
				else
				{
					G.g_stageTask.CameraChange(eCAMERAINDEX.DEFAULT);
				}

				G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
				return true;
			}

			return false;
		}
	}
}
