/*
 * Runs an untimed command-input step. Awake sets the phase to COMMAND_INPUT, switches to the
 * command camera, and refreshes and enables the buttons for the local player's lane. IsFinished is
 * polled and returns false until the skill button state is DECIDED.
 */
using LANRIVEX.Task;

namespace LANRIVEX.TutorialPhase
{
	/// <summary>
	/// チュートリアル(3_03_1)のコマンド入力。時間制限は無く、コマンドが確定するまで待つ
	/// </summary>
	public class Tutorial_3_03_1 : LANRIVEX.Phase.PhaseBase, TutorialPhaseBase
	{
		public void OnPushButton()
		{
		}

		public void OnPlayTweenFinished()
		{
		}

		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.COMMAND_INPUT;
			G.g_stageTask.CameraChange(eCAMERAINDEX.COMMAND);

			G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.m_players[G.g_stageTask.m_myLane]);
			G.g_stageTask.CommandInput.SetCommandButtonAllEnable(true);
		}

		public void LateUpdate() { }

		public bool IsFinished()
		{
			if (G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState != eSKILLBUTTONSTATE.DECIDED)
			{
				return false;
			}

			// The buttons are disabled inside the check itself, so no further input is taken once
			// the command is decided.
			G.g_stageTask.CommandInput.SetCommandButtonAllEnable(false);
			G.g_stageTask.CameraChange(eCAMERAINDEX.DEFAULT);
			return true;
		}
	}
}
