/*
 * Sets the JUDGEGAMEEND phase and finishes only once the stage reports no unit acting; it makes no
 * win or loss decision itself.
 */
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// 勝敗判定の前に、全員の演出が終わるのを待つ。勝敗はサーバーが決め、同期待ちで受け取る
	/// </summary>
	public class RaidJudgeGameEnd : PhaseBase
	{
		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.JUDGEGAMEEND;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
		}

		public void LateUpdate()
		{
		}

		public bool IsFinished()
		{
			if (G.g_stageTask.IsAction()) return false;

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}
}
