/*
 * Sets the phase to CUTIN and starts the cut-in, then waits 5 seconds if StartCutin returned true
 * and 2 seconds otherwise. LateUpdate counts the wait down, and the IsFinished call that finds it
 * at or below zero ends the cut-in.
 */
using UnityEngine;
using LANRIVEX.Task;

namespace LANRIVEX.TutorialPhase
{
	/// <summary>
	/// チュートリアル(3_10_2)。全員の連携攻撃のカットインを再生して終える
	/// </summary>
	public class Tutorial_3_10_2 : LANRIVEX.Phase.PhaseBase, TutorialPhaseBase
	{
		private float waitTime;

		public void OnPushButton()
		{
		}

		public void OnPlayTweenFinished()
		{
		}

		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.CUTIN;
			waitTime = G.g_stageTask.StartCutin() ? 5.0f : 2.0f;
		}

		public void LateUpdate()
		{
			waitTime -= Time.deltaTime;
		}

		public bool IsFinished()
		{
			if (waitTime > 0.0f)
			{
				return false;
			}

			G.g_stageTask.EndCutin();
			return true;
		}
	}
}
