/*
 * Marks the judge phase and waits until no unit and no obelisk is acting; no winner is decided
 * here.
 */
namespace LANRIVEX.Phase
{
	/// <summary>
	/// 勝敗判定の前に、キャラとオベリスクの演出が終わるのを待つ。勝敗はサーバーが決める
	/// </summary>
	public class ArenaJudgeGameEnd : PhaseBase
	{
		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.JUDGEGAMEEND;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Awake");
		}

		public void LateUpdate()
		{
		}

		public bool IsFinished()
		{
			// Both checks must pass in the same call before the phase can end.
			if (G.g_stageTask.IsAction() || G.g_stageTask.IsObeliskAction())
			{
				return false;
			}

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Finished");
			return true;
		}
	}
}
