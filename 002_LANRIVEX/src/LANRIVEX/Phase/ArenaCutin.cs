/*
 * Starts the skill cut-in and holds the phase for a fixed time: 5 seconds when StartCutin returns
 * true, otherwise 2.
 */
using UnityEngine;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// スキルのカットインを再生して待つ。スキルがあれば5秒、なければ2秒
	/// </summary>
	public class ArenaCutin : PhaseBase
	{
		float waitTime;

		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.CUTIN;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Awake");

			waitTime = G.g_stageTask.StartCutin() ? 5.0f : 2.0f;
		}

		public void LateUpdate()
		{
			// The timer has no floor and goes negative; IsFinished treats any value at or below
			// zero as done.
			waitTime -= Time.deltaTime;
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
