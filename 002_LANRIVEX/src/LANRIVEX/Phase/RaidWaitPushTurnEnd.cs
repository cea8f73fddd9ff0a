/*
 * Waits for the turn-end push. IsFinished stays false until m_IsPushTurnEndReceive is set, then
 * shows the own characters' HP buff gauges again, ends the cut-in and reports done; Awake only
 * records the phase.
 */
using UniLinq;

using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// 全員の攻撃が終わるのを待つ.
	/// </summary>
	public class RaidWaitPushTurnEnd : PhaseBase
	{
		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TURNEND_WAIT;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
		}

		public void LateUpdate()
		{
			
		}

		public bool IsFinished()
		{
            if (!G.g_stageTask.m_CurrentTurnInfo.m_IsPushTurnEndReceive)
			{
				return false;
			}

			// Tritag:一部ユーザー応援ガイドハーフフレーム落ち.
			G.g_stageTask.PlayerHpBuffGauge.SetActive(G.g_stageTask.GetMyPlayerController().characters.Keys.ToList(), true);

			G.g_stageTask.EndCutin();

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}
}
