/*
 * Runs the command input window: Awake gives the player 12 seconds, switches to the command camera
 * and enables the buttons for the local lane's player. LateUpdate counts the time down and feeds
 * it to the gauge until the choice is DECIDED. IsFinished ends the phase on a decision or on
 * timeout, then disables the buttons and restores the default camera.
 */
using UnityEngine;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// プレイヤーのコマンド入力。確定するか12秒経つまで待ち、時間切れでは予約中のコマンドを確定する
	/// </summary>
	public class PlayerCommandInput : PhaseBase
	{
		private const float WAIT_TIME = 12.0f;
		private float waitTime;

		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.COMMAND_INPUT;
			G.g_stageTask.CameraChange(eCAMERAINDEX.COMMAND);

			waitTime = WAIT_TIME;
			G.g_stageTask.CommandInput.SetCommandInputTime(G.g_stageTask.m_isAuto, WAIT_TIME);
			G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.m_players[G.g_stageTask.m_myLane]);
			G.g_stageTask.CommandInput.SetCommandButtonAllEnable(true);
		}

		public void LateUpdate()
		{
			if (G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState == eSKILLBUTTONSTATE.DECIDED)
			{
				return;
			}
			waitTime -= Time.deltaTime;
			G.g_stageTask.CommandInput.UpdateGauge(waitTime);
		}

		public bool IsFinished()
		{
			if (G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState != eSKILLBUTTONSTATE.DECIDED)
			{
				if (waitTime > 0.0f)
				{
					return false;
				}
				// On timeout only a RESERVED command is pushed as decided; with nothing reserved
				// the phase still ends, but no decision is pushed.
				if (G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState == eSKILLBUTTONSTATE.RESERVED)
				{
					G.g_stageTask.OnPushCommandDecided();
				}
			}

			G.g_stageTask.CommandInput.SetCommandButtonAllEnable(false);
			G.g_stageTask.CameraChange(eCAMERAINDEX.DEFAULT);
			return true;
		}
	}
}
