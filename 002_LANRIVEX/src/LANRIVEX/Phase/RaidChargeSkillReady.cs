/*
 * Starts a boss charge when the tier has a charge skill and the current charge turn equals the
 * tier's charge_turn. It marks the turn as charging, switches to the charge camera, shows the gaze
 * marker and gaze lanes, posts a lead log and plays a sound. The phase finishes once
 * FinishLeadLog, passed with the lead log, is invoked, or at once when no charge starts.
 * IsFinished then restores the default camera, and the enemy HP display is hidden in every case.
 */
using System;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Units;
using StringTable = LANRIVEX.Tables.String;

namespace LANRIVEX.Phase
{
	public class RaidChargeSkillReady : PhaseBase
	{
		private bool isFinishLeadLog;

		private void FinishLeadLog()
		{
			isFinishLeadLog = true;
		}

		public void Awake()
		{
			G.g_stageTask.m_enemies.SetActiveHp(false);

			isFinishLeadLog = false;
			if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_id != 0 && G.g_stageTask.m_CurrentTurnInfo.m_CurrentChargeTurn == G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_turn)
			{
				G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.CHARGESKILL_READY;
				G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

				G.g_stageTask.m_CurrentTurnInfo.m_IsCharging = true;
				G.g_stageTask.m_CurrentTurnInfo.m_ChargingSkill = G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_id;

				G.g_stageTask.CameraChange(eCAMERAINDEX.CHARGE);

				// The gaze marker is shown only if the region unit exists and
				// charge_skill_region_hide is 0.
				if (G.g_stageTask.m_units.ContainsKey(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_region_id)
					&& G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_region_hide == 0)
				{
					G.g_stageTask.m_enemies.SetGazeMarkerTarget(G.g_stageTask.m_units[G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_region_id]);
					G.g_stageTask.m_enemies.SetActiveGazeMarker(true);
				}

				Skill skill = new Skill(G.g_stageTask.m_CurrentTurnInfo.m_ChargingSkill);
				
				// Only the first effect parameter decides the lanes: ENEMY_RAID shows the boss
				// lane, and any other target type shows each of the guard characters' charge
				// lanes.
				if (skill.effect_param[0].target_type == eTARGETTYPE.ENEMY_RAID)
				{
					G.g_stageTask.ShowGazeLane(eLANETYPE.BOSS);
				}
				else
				{
					foreach(var lane in G.g_stageTask.m_CurrentTurnInfo.GuardCharacters.chargeLanes)
					{
						G.g_stageTask.ShowGazeLane(lane);
					}
				}

				string first = skill.skill_name_str_id + " " + StringTable.ConvertString(75745);
				G.g_stageTask.m_LeadLog.Add(new LeadLogArgs(first, FinishLeadLog));

				G.audioManager.PlaySE(2012, eSOUNDPRIORITY.BATTLE_SE);
			}
			else
			{
				isFinishLeadLog = true;
			}
		}

		public void LateUpdate()
		{
		}

		public bool IsFinished()
		{
			if (!isFinishLeadLog)
			{
				return false;
			}

			// 元のカメラに戻しておく.
			G.g_stageTask.CameraChange(eCAMERAINDEX.DEFAULT);

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}
}
