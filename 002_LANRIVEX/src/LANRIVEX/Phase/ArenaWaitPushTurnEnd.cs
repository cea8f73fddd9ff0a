/*
 * Waits for the turn-end push flag on the current turn info; Awake only records the phase and
 * LateUpdate does nothing. Once the flag is set, IsFinished turns the buff gauge back on for the
 * player's characters, ends any cut-in and reports that the phase has finished.
 */
using System.Linq;
using LANRIVEX.Task;
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Api;
using LANRIVEX.Controller;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// ターン終了プッシュ通知待機(サーバーからターン開始の情報が来るかどうかまつ).
	/// </summary>
	public class ArenaWaitPushTurnEnd : PhaseBase
	{
		#region Methods
		/// <summary>
		/// 初期化.
		/// </summary>
		public void Awake()
		{
			//フェイズ情報を格納
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TURNEND_WAIT;
			//フェーズの開始を表示
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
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
			//相手のターン終了だがこのプッシュ通知がきたら終りにする
			if (!G.g_stageTask.m_CurrentTurnInfo.m_IsPushTurnEndReceive)
			{
				// Until the flag arrives the phase stays open, with no timeout of its own.
				return false;
			}

			//バフゲージを戻す
			G.g_stageTask.PlayerHpBuffGauge.SetActive(G.g_stageTask.GetMyPlayerController().characters.Keys.ToList<byte>(), true);
			//カットインを消す
			G.g_stageTask.EndCutin();

            //フェーズの終了を表示
            G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
		#endregion
	}
}
