/*
 * Starts a turn: sets the INITIALIZE phase, clears any pending transition, replaces the damage
 * info with an empty one and clears every player's commands, then finishes on the first check.
 */
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// ターンの初期化。前のターンの結果と入力を消す
	/// </summary>
	public class Initialize : PhaseBase
	{
		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.INITIALIZE;
			G.g_stageTask.m_CurrentTurnInfo.PhaseTransition = ePHASE_TRANSITION.NONE;
			G.g_stageTask.m_DamageInfo = new DamageInfo();

			foreach (var player in G.g_stageTask.m_players.Values)
			{
				player.clearCommands();
			}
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
