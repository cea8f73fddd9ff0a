/*
 * Starts the side's turn. Only in training stages, it holds for a tier-specific time from the
 * training time master while showing that tier's turn-start tips. Outside training, m_extratime
 * stays 0, so IsFinished returns true on its first call. When the time runs out, IsFinished clears
 * the tips.
 */
using UnityEngine;


using LANRIVEX.Tables;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// 勢力ターンの開始.
	/// </summary>
	public class RaidTurnStartPlayerStatus : PhaseBase
	{
		private float m_extratime;

		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TURNSTART_PLAYERSTATUS;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
			
			m_extratime = 0f;

			if (G.g_stageTask.m_stage.stage_type == eSTAGETYPE.TRAINING) {
				m_extratime = G.g_stageTask.m_TrainingTimeMaster.GetTime(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID, eTIPSPHASE.TURN_START);
				
				var messages = G.g_stageTask.m_TrainingTipsMaster.GetTips(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID, eTIPSPHASE.TURN_START);
				
				// An empty tip list leaves the tips controller untouched.
				if (messages.Count > 0) {
					G.g_stageTask.m_BattleTipsController.SetMessages(messages);
				}
			}
		}

		public void LateUpdate()
		{
			if (m_extratime > 0f) {
				m_extratime -= UnityEngine.Time.deltaTime;
			}
		}

		public bool IsFinished()
		{
			if (m_extratime <= 0f) {
				if (G.g_stageTask.m_stage.stage_type == eSTAGETYPE.TRAINING) {
					G.g_stageTask.m_BattleTipsController.ResetMessages();
				}
				return true;
			}

			return false;
		}
	}
}
