/*
 * Unless a game-end notice has arrived, sets the FORCEPARAM_UPDATE phase and calls
 * ForceUpdateNextTurnParameter once; the phase finishes on the first check either way.
 */
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// ターン終了時、キャラと敵のパラメータをサーバーの値に合わせる
	/// </summary>
	public class RaidForceParamUpdate : PhaseBase
	{
		public void Awake()
		{
			//ゲーム終了の通知が来ていたため、処理を破棄し次に移行
			if (G.g_stageTask.m_IsPushGameEndReceive) return;

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.FORCEPARAM_UPDATE;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			G.g_stageTask.ForceUpdateNextTurnParameter();
		}

		public void LateUpdate()
		{
		}

		public bool IsFinished()
		{
			if (G.g_stageTask.m_IsPushGameEndReceive) return true;

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}
}
