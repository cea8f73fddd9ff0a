/*
 * Checks whether the opposing obelisk is in this turn's faint set. If so, the phase uses the enemy
 * faint camera and evaporates that obelisk's faint ball if one exists. It then starts the faint
 * and waits 4 seconds. When that obelisk did not faint, nothing is shown and the phase ends
 * immediately.
 */
using UnityEngine;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// 相手のオベリスクがこのターンに気絶していれば、気絶の演出をして4秒待つ
	/// </summary>
	public class ArenaFaintEnemyDirection : PhaseBase
	{
		float waitTime;

		public void Awake()
		{
			// The wait is reset here, so a run with no faint is not delayed by an earlier value.
			waitTime = 0.0f;

			byte obelisk = G.g_stageTask.GetEnemyObelisk();
			if (!G.g_stageTask.arenaFaints.Contains(obelisk))
			{
				return;
			}

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.FAINT;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Awake");

			G.g_stageTask.ArenaCameraChange(eARENACAMERAINDEX.FAINT_SUCCESS_ENEMY);
			// The faint ball step is skipped when the map is null or has no entry for this
			// obelisk.
			if (G.g_stageTask.ArenaFaintBallController != null && G.g_stageTask.ArenaFaintBallController.ContainsKey(obelisk))
			{
				G.g_stageTask.ArenaFaintBallController[obelisk].EvaporateBall();
			}
			G.g_stageTask.m_units[obelisk].StartFaint();

			// LateUpdate counts this down and IsFinished passes once it reaches zero.
			waitTime = 4.0f;
		}

		public void LateUpdate()
		{
			if (waitTime > 0.0f)
			{
				waitTime -= Time.deltaTime;
			}
		}

		public bool IsFinished()
		{
			if (waitTime > 0.0f)
			{
				return false;
			}

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Finished");
			return true;
		}
	}
}
