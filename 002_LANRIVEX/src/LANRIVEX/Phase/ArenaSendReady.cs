/*
 * Sends next-turn readiness through NextReady once in Awake and finishes on the first check,
 * without waiting for a reply.
 */
namespace LANRIVEX.Phase
{
	/// <summary>
	/// 次のターンの準備ができたことをサーバーに通知する
	/// </summary>
	public class ArenaSendReady : PhaseBase
	{
		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.SENDREADY;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Awake");

			G.g_stageTask.NextReady();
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
