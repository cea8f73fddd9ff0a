/*
 * Plays back the attack commands stored under key 8 of the stage task's damage info one at a time,
 * 1.5 seconds apart, then runs the follow-up directions the turn's results call for before the
 * phase ends. Awake sets the attack phase, the camera and the optional PrivaVan combo effect, and
 * resets the timers. LateUpdate is a small state machine driven by two countdown timers and a read
 * index. IsFinished reports done only once LateUpdate has set m_end and no direction wait is left.
 * When key 8 is absent, every method returns at once and the phase counts as finished.
 */
using System.Linq;
using System;
using UnityEngine;
using LANRIVEX.Controller;
using LANRIVEX.Managers;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using LANRIVEX.Phase;
using StringTable = LANRIVEX.Tables.String;

namespace LANRIVEX.Phase
{
	public class RaidAttack : PhaseBase
	{
		private float m_commandWaitTime;
		/// <summary>
		/// Time left for the current post-attack direction; LateUpdate checks it before
		/// m_commandWaitTime, so a running direction pauses both command playback and the end
		/// checks.
		/// </summary>
		private float m_directionWaitTime;
		private bool m_end;
		/// <summary>
		/// Read position in the key 8 command list; the list itself is left intact, unlike
		/// RaidBuffHeal, which removes each entry it uses.
		/// </summary>
		private int m_index;

		private static readonly UInt16 playerSphereEffectId = NyIDParser.EffectIDFromString("01_090_0_2");
		private static readonly UInt16 magicSquareEffectId = NyIDParser.EffectIDFromString("01_088_2_2");

		private byte m_key = 8;

		public void Awake()
		{
			if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
			{
				return;
			}

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.ATTACK;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			//配信用
			G.g_stageTask.CameraChange(eCAMERAINDEX.ATTACK);

			if(G.g_stageTask.IsInvokedPrivaVan)
			{
				G.audioManager.PlaySE(2055, eSOUNDPRIORITY.BATTLE_SE);
				G.g_stageTask.PlayPrivavanComboEffectForCenter(magicSquareEffectId);
			}

			m_commandWaitTime = 0.0f;
			m_directionWaitTime = 0.0f;
			m_end = false;
			m_index = 0;
		}

		/// <summary>
		/// Decides on the first dead region that is not yet showing its break effect: if the main
		/// target is also dead and that region has nothing to drop, no break direction is played.
		/// </summary>
		private bool IsRegionBreak()
		{
			foreach (var e in G.g_stageTask.m_enemyGroupList)
			{
				if (e.Param.IsRegion() && e.IsDead() && !e.isBreakEffect)
				{
					if (G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].IsDead() && e.Param.DropNum <= 0)
					{
						return false;
					}
					return true;
				}
			}
			
			return false;
		}

		private void RegionBreakDirection()
		{
			m_directionWaitTime = 2.0f;

			foreach (var e in G.g_stageTask.m_enemyGroupList)
			{
				if (e.Param.IsRegion() && e.IsDead() && !e.isBreakEffect)
				{
					e.RegionBreak(true);

					// The drop count is moved into the drop controller and the stage total, then
					// zeroed so that later passes and the DropNum check in IsRegionBreak see no
					// drop.
					if (e.Param.DropNum > 0)
					{
						// ドロップ
						G.g_stageTask.m_regionBreakDropController.AddDropItem(e.LocalNpcID, e.Param.DropNum);
						G.g_stageTask.m_dropNum += e.Param.DropNum;
						// ドロップアイテムなかったことにする
						e.Param.DropNum = 0;

						// ドロップしたら演出を長くする.
						m_directionWaitTime = 4.0f;
					}
				}
			}

			var args = new SpriteEffectArgs("UI/Battle/Component/pre_Pnl_partsBreak", G.g_uiCamera.transform);
			G.g_stageTask.m_spriteEffectManager.AddEffect(args);
		}

		private bool IsCounter()
		{
			if (!G.g_stageTask.m_DamageInfo.m_bossCounter.ContainsKey(m_key))
			{
				return false;
			}
			if (G.g_stageTask.m_DamageInfo.m_bossCounter[m_key].Count <= 0)
			{
				return false;
			}

			return true;
		}

		private void CounterDirection()
		{
			// Takes one queued boss counter per call; LateUpdate keeps coming back here while
			// IsCounter finds entries, so a queue of three plays three 2-second directions.
			Command command = G.g_stageTask.m_DamageInfo.m_bossCounter[m_key].Dequeue();

			m_directionWaitTime = 2.0f;
			G.g_stageTask.m_units[command.m_casterid].UseCommand(command);

			// Runs shield end processing for key 165, then turns off each shield listed under that
			// key.
			G.g_stageTask.ShieldExec(165, 0, false);

			if (G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds.ContainsKey(165))
			{
				foreach (var e in G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds[165])
				{
					G.g_stageTask.m_units[e.m_npcid].ShieldOff(e.m_effecttype);
				}
			}
		}

		private bool IsChargeCancel()
		{
			// A charge cancel is signalled when m_cancelPoint equals this phase's key 8;
			// ChargeCancelDirection resets it to 0, so the check fails on later passes.
			if (G.g_stageTask.m_DamageInfo.m_cancelPoint == m_key)
			{
				return true;
			}

			return false;
		}

		private void ChargeCancelDirection()
		{
			G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].ChargeCancel();
			// 初期化/ゲージ非表示など。
			G.g_stageTask.m_enemies.SetActiveGazeMarker(false);
			foreach (GameObject go in G.g_stageTask.gazeLanes.Values)
			{
				GameObject.Destroy(go);
			}

			G.g_stageTask.gazeLanes.Clear();

			m_directionWaitTime = 2.0f;

			G.g_stageTask.m_DamageInfo.m_cancelPoint = 0;
			G.g_stageTask.m_CurrentTurnInfo.m_IsCharging = false;
			G.g_stageTask.m_CurrentTurnInfo.m_ChargingSkill = 0;
		}

		private bool IsFaintBallClearance()
		{
			return G.g_stageTask.m_faintBallController.IsDropedBall();
		}

		private void FaintBallClearanceDirection()
		{
			m_directionWaitTime = 0.7f;
			G.g_stageTask.m_faintBallController.ClearanceBallForBoss();
		}

		public void LateUpdate()
		{
			if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
			{
				return;
			}

			if (m_directionWaitTime > 0.0f)
			{
				m_directionWaitTime -= Time.deltaTime;
				return;
			}

			if (m_commandWaitTime > 0.0f)
			{
				m_commandWaitTime -= Time.deltaTime;
				return;
			}

			// Once every command has been used, the end checks run in a fixed priority, and each
			// direction returns so the checks are made again after its wait. With three commands,
			// they fire at 0, 1.5 and 3 seconds, and the end checks begin at 4.5 seconds.
			if (m_index >= G.g_stageTask.m_DamageInfo.m_commands[m_key].Count)
			{
				if (G.g_stageTask.IsAction())
				{
					return;
				}

				if (IsRegionBreak())
				{
					RegionBreakDirection();
					return;
				}
				// フェイントを当てて倒すのが確定したら、他の演出飛ばしてフェイント演出に自動遷移.
				else if (G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN && G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].IsDead())
				{
					// ボール蒸発.
					G.g_stageTask.m_faintBallController.EvaporateBall();
					// m_end is set with no direction wait, so IsFinished returns true on its next
					// call.
					m_end = true;
					return;
				}
				else if (IsChargeCancel())
				{
					ChargeCancelDirection();
					return;
				}
				else if (IsCounter())
				{
					CounterDirection();
					return;
				}

				// 防御終了
				foreach (PlayerController playerController in G.g_stageTask.GetPlayersController())
				{
					// Runs for each player controller's target; it is repeated on any later pass
					// made after the faint ball clearance below.
					G.g_stageTask.ShieldExec(playerController.m_target, 0, false);

					if (G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds.ContainsKey(playerController.m_target))
					{
						foreach (var e in G.g_stageTask.m_DamageInfo.m_shieldEndInfo.m_shieldEnds[playerController.m_target])
						{
							G.g_stageTask.m_units[e.m_npcid].ShieldOff(e.m_effecttype);
						}
					}
				}

				//フェイントボールクリア演出
				if (IsFaintBallClearance())
				{
					// Returns without setting m_end; a later pass reaches m_end only once
					// IsDropedBall reports false.
					FaintBallClearanceDirection();
					return;
				}

				m_end = true;

				return;
			}

			var command = G.g_stageTask.m_DamageInfo.m_commands[m_key][m_index++];
			var caster = G.g_stageTask.m_units[command.m_casterid] as PlayerModel;

			G.g_stageTask.PrivavanComboActivate(caster, G.g_stageTask.IsInvokedPrivaVan, command, playerSphereEffectId);

			G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
			m_commandWaitTime = 1.5f;
		}

		public bool IsFinished()
		{
			if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
			{
				return true;
			}

			if (!m_end)
			{
				return false;
			}

			if (m_directionWaitTime > 0.0f)
			{
				return false;
			}

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}

	}
}
