/*
 * When the tier's charge skill id is not 0, feeds that skill to the offline controller as the main
 * target's action in the current boss lane, switches to the charge camera, calls Meance on the
 * main target and shows a lead log with the skill name. IsFinished waits for the log's callback
 * and then restores the default camera.
 */
using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Tables;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// チュートリアル(3_03_2)。ボスがこのティアの技を構え、その技をこのターンの敵の行動に入れる。
	/// ティアに技が無ければ何もしない
	/// </summary>
	public class Tutorial_3_03_2 : PhaseBase
	{
		private bool isFinishLeadLog;

		private void FinishLeadLog()
		{
			isFinishLeadLog = true;
		}

		public void Awake()
		{
			// Starting true lets the phase finish at once when the tier has no charge skill.
			isFinishLeadLog = true;

			ushort skillid = G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_id;
			if (skillid == 0)
			{
				return;
			}

			G.g_stageTask.m_offlineBattleController.InputEnemySkill(G.g_stageTask.m_mainTarget, skillid, G.g_stageTask.m_CurrentTurnInfo.m_CurrentBossLane);

			G.g_stageTask.CameraChange(eCAMERAINDEX.CHARGE);
			G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Meance();

			Skill skill = new Skill(skillid);
			// Cleared just before the log is added, so the log's callback is what releases
			// IsFinished.
			isFinishLeadLog = false;
			G.g_stageTask.m_LeadLog.Add(new LeadLogArgs(skill.skill_name_str_id + " " + LANRIVEX.Tables.String.ConvertString(75745), FinishLeadLog));
			G.audioManager.PlaySE(2012, eSOUNDPRIORITY.BATTLE_SE);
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

			G.g_stageTask.CameraChange(eCAMERAINDEX.DEFAULT);
			return true;
		}
	}
}
