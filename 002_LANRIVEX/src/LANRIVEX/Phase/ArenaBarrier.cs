/*
 * Runs the end-of-turn barrier update once for every character on the player side and on the enemy
 * side, in that order. Awake does all the work, and IsFinished returns true on its first call.
 */
using LANRIVEX.Controller;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// ターン終了時のバリアの更新を、両チームのキャラに一度だけ行う
	/// </summary>
	public class ArenaBarrier : PhaseBase
	{
		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.BARRIER;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Awake");

			// The update runs in Awake and not in LateUpdate, so it happens once per phase start
			// and not once per frame.
			foreach (PlayerController player in G.g_stageTask.GetPlayersController())
			{
				foreach (var character in player.characters.Values)
				{
					character.TurnEndBarrier();
				}
			}
			foreach (PlayerController player in G.g_stageTask.GetEnemiesController())
			{
				foreach (var character in player.characters.Values)
				{
					character.TurnEndBarrier();
				}
			}
		}

		public void LateUpdate()
		{
		}

		public bool IsFinished()
		{
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Finished");
			return true;
		}
	}
}
