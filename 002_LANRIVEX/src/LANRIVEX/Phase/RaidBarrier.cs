/*
 * Triggers the turn-end barrier step on each character of every player controller and on each
 * enemy group unit in Awake, then finishes at once; LateUpdate does no work. When the game-end
 * push has arrived with a WIN result, Awake skips all of this.
 */
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Phase;

namespace LANRIVEX.Phase
{
	public class RaidBarrier : PhaseBase
	{
		private bool isUpdate;

		public void Awake()
		{
			if (G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
			{
				return;
			}

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.BARRIER;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			foreach (var playerController in G.g_stageTask.GetPlayersController())
			{
				foreach (var character in playerController.characters.Values)
				{
					character.TurnEndBarrier();
				}
			}

			foreach (var unit in G.g_stageTask.m_enemyGroupList)
			{
				unit.TurnEndBarrier();
			}
		}

		public void LateUpdate()
		{
			if (G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
			{
				return;
			}
		}

		public bool IsFinished()
		{
			if (G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
			{
				return true;
			}

			// Both branches return true, so the phase never waits; this path only adds the
			// finished debug string.
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}
}
