/*
 * Plays queued taunt commands by draining the list under key 3 in arenaDamageInfo.arenaCommands
 * from the front, one command every 2.5 seconds. Each command is used by the unit with the
 * command's caster ID. With no such key, every method returns at once and the phase finishes
 * immediately. Otherwise it finishes once the list is empty and IsAction is false.
 */
using UnityEngine;

namespace LANRIVEX.Phase
{



//------------------------------------------------------------------------------
//アリーナフェーズ４：挑発っぽいやつ
//------------------------------------------------------------------------------
	/// <summary>
	/// 挑発
	/// </summary>
	public class ArenaTaunt : PhaseBase
	{

		private float m_commandWaitTime;
		//コマンドを使用するプレイヤーのキー
		private byte m_key = 3;

		public ArenaTaunt() {}

		public void Awake()
		{
            if (!G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(m_key))
            {
                return;
            }
		    G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TAUNT;
		    G.g_stageTask.SendDebugString((G.g_stageTask.m_CurrentTurnInfo.m_NowPhase.ToString() + ":" + "Awake"));

		    // Zero, so the first command is issued on the first LateUpdate.
		    m_commandWaitTime = 0.0f;

			G.g_stageTask.ArenaCameraChange(LANRIVEX.Task.eARENACAMERAINDEX.SUPPORTSKILL);
		}

		public void LateUpdate()
		{
            if (!G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(m_key))
            {
                return;
            }

            if (m_commandWaitTime > 0.0f)
			{
				m_commandWaitTime -= Time.deltaTime;
				return; //次のコマンド開始まで経過待ち
			}

            if (G.g_stageTask.arenaDamageInfo.arenaCommands[m_key].Count <= 0)
            {
                return;
            }

			//指定のキャラにコマンドリストに入っているコマンドの使用を指示する
			Task.Command cmd = G.g_stageTask.arenaDamageInfo.arenaCommands[m_key][0];
			// For example, three queued commands are issued about 0, 2.5 and 5 seconds into the
			// phase.
			G.g_stageTask.m_units[cmd.m_casterid].UseCommand(cmd);

			//コマンドリストの終端を消化
			G.g_stageTask.arenaDamageInfo.arenaCommands[m_key].RemoveAt(0);

			//消化後のインターバルタイムをリセット
			m_commandWaitTime = 2.5f;
		}

		public bool IsFinished()
		{
			if (!G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(m_key))
			{
				return true;
			}

			if (G.g_stageTask.arenaDamageInfo.arenaCommands[m_key].Count > 0)
			{
				return false;
			}

			// The 2.5-second interval is not checked here, so once no action is running the phase
			// can end before the interval elapses.
			if (G.g_stageTask.IsAction())
			{
				return false;
			}

		G.g_stageTask.SendDebugString((G.g_stageTask.m_CurrentTurnInfo.m_NowPhase.ToString () + ":" + "Finished"));

		return true;
		}
	}
}
