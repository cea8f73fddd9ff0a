/*
 * Replays the queued commands stored under one fixed key of the damage info, one at a time and 1.5
 * seconds apart. All three methods skip the phase when that key is absent, or when the game-end
 * push has come with a win. LateUpdate takes the head of the list, has its caster unit use it and
 * removes it. IsFinished waits until the list is empty and no action is still playing.
 */
using System;
using System.Linq;
using LANRIVEX.Task;
using UnityEngine;
using LANRIVEX.Tables;
namespace LANRIVEX.Phase
{
	/// <summary>
	/// 失見当ダメージ演出フェーズ.
	/// </summary>
	public class RaidApraxia : PhaseBase
	{
		#region Fields
        /// <summary>
        /// Time left before the next queued command may fire; LateUpdate counts it down and sets it
        /// back to 1.5 after each command.
        /// </summary>
        float m_commandWaitTime = 0.0f;

        //失見当のkeyは死亡キャラ
        byte m_key = 7;
        #endregion
        #region Methods

        /// <summary>
        /// 初期化.
        /// </summary>
        public void Awake()
        {
            //このキーがそもそもなかったらスキップ
            if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
            {
                return;
            }
            //最終ターンでのボスを倒して終わり後のラストアタックの可能性
            if (G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
            {
                return;
            }

            //フェイズ情報を格納
            G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.APRAXIA;
            //フェーズの開始を表示
            G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

            // Reset to zero so the first queued command fires on the first LateUpdate.
            m_commandWaitTime = 0.0f;

            G.g_stageTask.CameraChange(eCAMERAINDEX.DEFAULT);
        }
        /// <summary>
        /// 毎フレーム判定処理.
        /// </summary>
        public void LateUpdate()
        {
            //このキーがそもそもなかったらスキップ
            if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
            {
                return;
            }
            //最終ターンでのボスを倒して終わり後のラストアタックの可能性
            if (G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
            {
                return;
            }

            //次のコマンド処理待ち中
            if (m_commandWaitTime > 0.0f)
            {
                // While the wait runs, no command fires. With three queued commands they fire at
                // about 0, 1.5 and 3.0 seconds.
                m_commandWaitTime -= UnityEngine.Time.deltaTime;
                return;
            }



            //失見当コマンドがもうない
            if (G.g_stageTask.m_DamageInfo.m_commands[m_key].Count <= 0)
            {
                // An empty list means nothing fires; IsFinished then waits only on the running
                // actions.
                return;
            }

            //アクションするやつを保存
            Command command = G.g_stageTask.m_DamageInfo.m_commands[m_key][0];
            //コマンド使用処理へ
            G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
            // Removing the head after use shrinks the list, so the next frame's index 0 is the
            // following command and IsFinished sees a count of 0 after the last one.
            G.g_stageTask.m_DamageInfo.m_commands[m_key].RemoveAt(0);
            m_commandWaitTime = 1.5f;
        }
        /// <summary>
        /// 終了チェック.
        /// </summary>
        /// <returns>終了フラグ</returns>
        public bool IsFinished()
        {
            //このキーがそもそもなかったらスキップ
            if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
            {
                return true;
            }
            //最終ターンでのボスを倒して終わり後のラストアタックの可能性
            if (G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
            {
                return true;
            }


            //失見当コマンドがまだある
            if (G.g_stageTask.m_DamageInfo.m_commands[m_key].Count > 0)
            {
                // Commands still queued keep the phase open even when no action is playing during
                // the 1.5-second gap.
                return false;
            }

            //アクション中なら続ける
            if (G.g_stageTask.IsAction())
            {
                // The last command may still be animating, so the phase waits for all actions to
                // finish.
                return false;
            }
            //フェーズの終了を表示
            G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
            return true;
        }
		#endregion
	}
}
