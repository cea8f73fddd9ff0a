/*
 * Shows the waiting UI and ends once the matching turn-start push flag arrives. On every turn but
 * the first, Awake tops up the player's cost by the current skill cost and refreshes the footer
 * display before waiting. IsFinished hides the waiting UI on whichever branch ends the phase.
 */
using LANRIVEX.Task;
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Api;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// ターン開始プッシュ通知待機(サーバーからターン開始の情報が来るまで待つ).
	/// </summary>
	public class ArenaWaitPushTurnStart : PhaseBase
	{
		#region Methods
		/// <summary>
		/// 初期化.
		/// </summary>
		public void Awake()
		{
			//フェイズ情報を格納
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TURNSTART_WAIT;
			//フェーズの開始を表示
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			//待機中表示
			G.g_stageTask.ActiveBossWaitUI(true);


			//ターン開始時、自身のcostを補給する.
			if (!G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn)
			{
				//cost設定
				G.g_stageTask.GetMyPlayerController().SupplementationCost(G.g_stageTask.m_CurrentTurnInfo.m_CurrentSkillCost);
				//cost表示更新
				G.g_stageTask.BattleFooter.UpdateCost(G.g_stageTask.GetMyPlayerController().NowCost);
			}
		}
		/// <summary>
		/// 毎フレーム判定処理.
		/// </summary>
		public void LateUpdate()
		{
		}
		/// <summary>
		/// 終了チェック.
		/// </summary>
		/// <returns>終了フラグ</returns>
		public bool IsFinished()
		{
			//先行のターン開始はターン開始プッシュ通知がきたら終了
			if (G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn && G.g_stageTask.m_CurrentTurnInfo.m_IsPushFirstTurnStartReceive)
			{
				//待機中非表示
				G.g_stageTask.ActiveBossWaitUI(false);
                //フェーズの終了を表示
                G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
                // On the first turn, the first-turn start push is enough to end the phase.
                return true;
			}
			//相手のターン開始だがこのプッシュ通知がきたら終りにする
			else if (!G.g_stageTask.m_CurrentTurnInfo.m_IsPushTurnStartReceive)
			{
				// Reached on later turns, and also on the first turn before the first-turn push;
				// in both cases the general turn-start push alone also ends the phase.
				return false;
			}
			//待機中非表示
			G.g_stageTask.ActiveBossWaitUI(false);

			//どのみち相手方のターン開始を受け取ったのでフェーズ終了
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			// Both finishing branches hide the waiting UI before reporting the end.
			return true;
		}
		#endregion
	}
}
