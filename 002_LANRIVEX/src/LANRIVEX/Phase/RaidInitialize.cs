/*
 * Opens each raid turn: sets the INITIALIZE phase, clears any pending transition, swaps in an
 * empty damage info so later phases replay nothing from the previous turn, clears every player's
 * commands and refreshes the local lane's skill buttons.
 */
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// ターン開始時の初期化。前のターンの結果と入力を消し、手持ちのスキルをボタンに入れ直す
	/// </summary>
	public class RaidInitialize : PhaseBase
	{
		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.INITIALIZE;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			G.g_stageTask.m_CurrentTurnInfo.PhaseTransition = ePHASE_TRANSITION.NONE;
			// A new object rather than a cleared one, so every m_commands key check in later
			// phases starts out false.
			G.g_stageTask.m_DamageInfo = new DamageInfo();

			foreach (var player in G.g_stageTask.m_players.Values)
			{
				player.clearCommands();
			}

			// 新規参戦・シャッフル後のスキルをボタンに反映
			G.g_stageTask.CommandInput.UpdateButton(G.g_stageTask.m_players[G.g_stageTask.m_myLane]);
		}

		public void LateUpdate()
		{
		}

		public bool IsFinished()
		{
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}
}
