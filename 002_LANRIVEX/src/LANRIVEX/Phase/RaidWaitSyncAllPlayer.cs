/*
 * Waits for the other players to finish, with the boss wait UI shown and a 65-second timer counted
 * down in LateUpdate. IsFinished checks the revival-start push, then the next-turn push, then the
 * game-end push, and the timer matters only when none applies. After 65 seconds it shows an error
 * message once, whose handler force-retires and returns to the lobby, while the phase itself never
 * finishes.
 */
using System;

using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Units;
using LANRIVEX.Tables;
using LANRIVEX.Api;


namespace LANRIVEX.Phase
{
    /// <summary>
    /// 他ユーザーの処理終了通信を待つ
    /// </summary>
	public class RaidWaitSyncAllPlayer : PhaseBase
	{
	    private float waitTime;
		private bool isErrorShow;

		public void Awake()
		{
		    G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.SYNCALLPLAYER_WAIT;
		    G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
			
            G.g_stageTask.ActiveBossWaitUI(true);
            waitTime = 65f;
		}

		public void LateUpdate()
		{
            // 生きていれば通信が返ってくるので、Errorになるぐらいの時間の計測.
		    waitTime -= UnityEngine.Time.deltaTime;
		}

        /// <summary>
        /// 死亡した場合は、ボスの演出へ移行
        /// 生存している場合は、レスポンスの受信で移行
        /// </summary>
		public bool IsFinished()
		{
            // Once a revival start has arrived, only game end (shown as a loss) or the next-turn
            // push can end the phase, and the timeout below is not reached.
            if (G.g_stageTask.m_CurrentTurnInfo.m_IsPushRevivalStartReceive) {
                if (G.g_stageTask.m_IsPushGameEndReceive) {
                    G.g_stageTask.ActiveBossWaitUI(false);

                    //味方死亡時に、ゲーム終了の通知を受信した		
                    G.g_stageTask.m_fieldModel.ResetColor();
                    G.g_stageTask.ShowLoseResult();
                    G.g_stageTask.m_directionState = eDIRECTIONSTATE.LOSE;
                    G.g_stageTask.m_stageState = eSTAGESTATE.NONE;

                    G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished:GameEnd");
                    return true;
                } else if(G.g_stageTask.m_CurrentTurnInfo.m_IsPushNextTurnReceive) {
                    G.g_stageTask.ActiveBossWaitUI(false);

                    G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
                    return true;
                }
                
                return false;
            }

            if (G.g_stageTask.m_CurrentTurnInfo.m_IsPushNextTurnReceive)
            {
                G.g_stageTask.ActiveBossWaitUI(false);

                G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
                return true;
            }

            if (G.g_stageTask.m_IsPushGameEndReceive)
            {
                // A win plays the boss death direction; any other result shows the loss result and
                // sets the stage state to NONE.
                if (G.g_stageTask.m_stageResult == eSTAGERESULT.WIN) {
                    G.g_stageTask.PlayBossDieDirection();
                } else {

                    //ゲームオーバーの特殊演出
                    G.g_stageTask.m_fieldModel.ResetColor();
                    G.g_stageTask.ShowLoseResult();
                    G.g_stageTask.m_stageState = eSTAGESTATE.NONE;
                    G.g_stageTask.m_directionState = eDIRECTIONSTATE.LOSE;
                    
                }
                return true;
            }
                

			if (waitTime <= 0f) {
				// isErrorShow limits the message to a single showing while IsFinished keeps
				// returning false on each call.
				if (!isErrorShow) {
					TriLogger.LogE("----- No Receive PushNextTurn:" + G.UserInfo.FriendCode);
					
					// The retire request is sent and the lobby opened only from the message's
					// callback.
					G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString(22u), new Action(() => {
						var apiforceretire = new ApiForceRetire();
						apiforceretire.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, null, null);
						WebRequestManager.WebRequest(apiforceretire);
						G.g_stageTask.GotoLobby();
					}));

					isErrorShow = true;
				}

				return false;
			}else
			{
			    return false;
			}
		}
	}
}
