/*
 * Starts the first tutorial turn at once: sets the TURNSTART_TURN phase, plays a sound effect,
 * refreshes the local lane's button state but disables every button and slides the skill commands
 * down, then shows the current turn number and the player's cost.
 */
using LANRIVEX.Controller;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// チュートリアル(3_01_3)。最初のターンの開始: ターン数を出し、コマンドを画面外に下げておく
	/// </summary>
	public class Tutorial_3_01_3 : PhaseBase
	{
		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TURNSTART_TURN;
			G.audioManager.PlaySE(2000, eSOUNDPRIORITY.BATTLE_SE);

			G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.m_players[G.g_stageTask.m_myLane]);
			G.g_stageTask.CommandInput.SetCommandButtonAllEnable(false);
			G.g_stageTask.CommandInput.PlaySkillCommandsTween(CommandInputController.eSKILLCOMMAND_TWEEN.DOWN);

			G.g_stageTask.BattleHeader.UpdateNowTurn(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn);
			G.g_stageTask.BattleFooter.UpdateCost(G.g_stageTask.m_players[G.g_stageTask.m_myLane].NowCost);
		}

		public void LateUpdate()
		{
		}

		public bool IsFinished()
		{
			return true;
		}
	}
}
