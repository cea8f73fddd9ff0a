/*
 * Holds the cut-in phase for a fixed time after starting the cut-in. The hold is 5 or 2 seconds,
 * plus the tier's training time in training stages, which also show cut-in tips. LateUpdate only
 * counts down. IsFinished clears tips and turns off both side bet buttons when time is up.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX.Units;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Controller;
using LANRIVEX.Managers;
namespace LANRIVEX.Phase
{
	public class RaidCutin : PhaseBase
	{
		float waitTime;


		public RaidCutin ()
		{
		}

		public void Awake() 
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.CUTIN;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase+":Awake");
			// StartCutin's result picks the hold time: 5 seconds when it returns true, 2 when it
			// returns false.
			bool isSkill = G.g_stageTask.StartCutin();
			if (isSkill)
			{
				waitTime = 5f;
			}
			else
			{
				waitTime = 2f;
			}
			if(G.g_stageTask.m_stage.stage_type == eSTAGETYPE.TRAINING) {
				waitTime += G.g_stageTask.m_TrainingTimeMaster.GetTime(
					G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID,
					eTIPSPHASE.CUTIN
				);
				List<TrainingTipsDetail> t_messages = G.g_stageTask.m_TrainingTipsMaster.GetTips(
					G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID,
					eTIPSPHASE.CUTIN
				);
				if(t_messages.Count > 0) {
					G.g_stageTask.m_BattleTipsController.SetMessages(t_messages);
				}
			}
		}
		
		public void LateUpdate() 
		{
			waitTime -= Time.deltaTime;
		  
		}

		public bool IsFinished() 
		{
			if (waitTime > 0f)
				return false;

			// On finish, training tips are cleared and the LEFT and RIGHT bet buttons are
			// disabled.
			if(G.g_stageTask.m_stage.stage_type == eSTAGETYPE.TRAINING) {
				G.g_stageTask.m_BattleTipsController.ResetMessages();
			}
			G.g_stageTask.CommandInput.SetBetButtonActive(eUILANE.LEFT, false);
			G.g_stageTask.CommandInput.SetBetButtonActive(eUILANE.RIGHT, false);
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase+":Finished");
			return true;
		}
	}
}
