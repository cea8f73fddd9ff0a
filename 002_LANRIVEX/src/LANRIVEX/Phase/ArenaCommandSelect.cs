/*
 * Runs the 12-second command input window. Awake opens the footer shuffle and starts the input
 * gauge. LateUpdate drains the timer into the gauge. Once time is up, IsFinished confirms a
 * command that is still reserved. It then waits for the flag that moves the phase to the cut-in,
 * and closes the footer when that flag is set.
 */
using UnityEngine;
using LANRIVEX.Controller;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// コマンド選択。12秒の間に選ばせ、時間切れで予約中のコマンドを確定する。
	/// 両チームのコマンドが揃った通知(カットインへの遷移)が来たら終わる
	/// </summary>
	public class ArenaCommandSelect : PhaseBase
	{
		const float WAIT_TIME = 12.0f;

		float waitTime;

		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.COMMAND_INPUT;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Awake");

			G.g_stageTask.ArenaCameraChange(eARENACAMERAINDEX.COMMAND);

			waitTime = WAIT_TIME;
			G.g_stageTask.CommandInput.SetCommandInputTime(false, WAIT_TIME);
			G.g_stageTask.BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.OPEN);
		}

		public void LateUpdate()
		{
			// Once the cut-in transition is flagged, the timer is set to zero and the gauge is
			// shown empty, so IsFinished no longer waits on time.
			if (G.g_stageTask.m_CurrentTurnInfo.PhaseTransition == ePHASE_TRANSITION.COMMAND_TO_CUTIN)
			{
				waitTime = 0.0f;
				G.g_stageTask.CommandInput.UpdateGauge(waitTime);
				return;
			}

			waitTime -= Time.deltaTime;
			G.g_stageTask.CommandInput.UpdateGauge(waitTime);
		}

		public bool IsFinished()
		{
			// Even when the choice is made early, the phase cannot end before the timer reaches
			// zero or the transition flag zeroes it.
			if (waitTime > 0.0f)
			{
				return false;
			}

			// While the state stays RESERVED after time runs out, this call repeats on each
			// IsFinished check.
			if (G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState == eSKILLBUTTONSTATE.RESERVED)
			{
				G.g_stageTask.OnPushCommandDecided();
			}
			// Without the transition flag, the phase keeps waiting even after the time has run
			// out.
			if (G.g_stageTask.m_CurrentTurnInfo.PhaseTransition != ePHASE_TRANSITION.COMMAND_TO_CUTIN)
			{
				return false;
			}

			G.g_stageTask.BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.CLOSE);
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Finished");
			return true;
		}
	}
}
