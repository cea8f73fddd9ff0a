
/*
 * Refreshes the next turn's header and user colours once in Awake and finishes at once. If a
 * game-end push has already arrived, Awake skips this and leaves m_NowPhase unchanged, and
 * IsFinished returns true without sending the finish debug string.
 */
using UnityEngine;


using LANRIVEX.Managers;

namespace LANRIVEX.Phase
{
	public class RaidUpdateNextTurnInfo : PhaseBase
	{
		public void Awake()
		{
			//ゲーム終了の通知が来ていたため、処理を破棄し次に移行
			if (G.g_stageTask.m_IsPushGameEndReceive) return;
			
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.NEXTTURNINFO_UPDATE;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
			//ターンヘッダー、ユーザーカラーの更新.
            G.g_stageTask.UpdateNextTurnInfo();
		}

		public void LateUpdate()
		{
			//Nop
		}

		public bool IsFinished()
		{
			//ゲーム終了の通知が来ていたため、処理を破棄し次に移行
			if (G.g_stageTask.m_IsPushGameEndReceive) return true;
			
			//次のターンで、ゲーム終了だった場合は、通知が来ている
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}
}
