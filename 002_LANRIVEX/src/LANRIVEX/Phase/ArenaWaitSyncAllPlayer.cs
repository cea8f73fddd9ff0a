/*
 * Waits, with the waiting UI shown, for the next-turn push or the game-end push, and counts down a
 * 65-second limit in LateUpdate. If neither push arrives in time, it logs and shows a system
 * message once. Confirming that message sends a forced-retire request and returns to the lobby,
 * while IsFinished keeps returning false.
 */
using System;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Api;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// 全プレイヤー同期確認.
	/// </summary>
	public class ArenaWaitSyncAllPlayer : PhaseBase
	{
		#region Fields
		//待っていい最大制限
		private float waitTime;
		//ログを一回だけ送信するためのフラグ
		private bool isErrorShow;
		#endregion
		#region Methods
		/// <summary>
		/// 初期化.
		/// </summary>
		public void Awake()
		{
			//フェイズ情報を格納
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.SYNCALLPLAYER_WAIT;
			//フェーズの開始を表示
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			//待機中表示
			G.g_stageTask.ActiveBossWaitUI(true);

			//タイムアウトまでの時間
			waitTime = 65.0f;
		}
		/// <summary>
		/// 毎フレーム判定処理.
		/// </summary>
		public void LateUpdate()
		{
			// Starts at 65 in Awake: at 60 frames per second it reaches zero after about 3900
			// frames.
			waitTime -= UnityEngine.Time.deltaTime;
		}
		/// <summary>
		/// 終了チェック.
		/// </summary>
		/// <returns>終了フラグ</returns>
		public bool IsFinished()
		{
			//次ターンのプッシュ通知がきたら終了
			if (G.g_stageTask.m_CurrentTurnInfo.m_IsPushNextTurnReceive)
			{
				//待機中非表示
				G.g_stageTask.ActiveBossWaitUI(false);

				//フェーズの終了を表示
				G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
				return true;
			}
			//ゲームが終わっていたらボス撃破演出をして終わりにする
			if (G.g_stageTask.m_IsPushGameEndReceive)
			{
				G.g_stageTask.PlayBossDieDirection();
				// The game-end branch plays the boss death and ends the phase without hiding the
				// waiting UI or sending the finished string.
				return true;
			}

			//通信通知受信までの時間を超えていたらエラー表示
			if (waitTime <= 0.0)
			{
				//エラー表示は一回だけ
				if (!isErrorShow)
				{
					// isErrorShow keeps the log and message to one display, even though IsFinished
					// keeps running every frame after the timeout.
					TriLogger.LogE("----- No Receive PushNextTurn:" + G.UserInfo.FriendCode);
					//なんらかのエラー
					G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString(22), () => {

						//強制リタイアを通知
						ApiArenaForceRetire api1 = new ApiArenaForceRetire();
						api1.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED);
						WebRequestManager.WebRequest(api1);

						G.g_stageTask.GotoLobby();
					});

					isErrorShow = true;
				}

				// After the timeout the phase stays open. It is left only through the message
				// callback or a push arriving later.
				return false;
			}
			return false;
		}
		#endregion
	}
}
