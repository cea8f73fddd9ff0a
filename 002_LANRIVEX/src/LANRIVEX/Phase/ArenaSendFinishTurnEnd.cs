/*
 * Reports that the turn's presentation has finished by calling FinishTurnEnd once in Awake, then
 * finishes on the first check.
 */
namespace LANRIVEX.Phase
{
	/// <summary>
	/// ターンの演出が終わったことをサーバーに通知する
	/// </summary>
	public class ArenaSendFinishTurnEnd : PhaseBase
	{
		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.FINISHTURNEND;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Awake");

			G.g_stageTask.FinishTurnEnd();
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
