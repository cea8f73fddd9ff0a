/*
 * Plays the commands queued under key 6 of the arena damage info, one every 2.5 seconds, with the
 * support-skill camera. Awake prepares the phase only if the key exists. LateUpdate either counts
 * down the gap or uses the head command. IsFinished returns true once the list is empty and no
 * unit is acting. A missing key makes the phase pass straight through.
 */
using UnityEngine;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// 弱体スキルを2.5秒おきに再生する
	/// </summary>
	public class ArenaDebuff : PhaseBase
	{
		private float m_commandWaitTime;
		//コマンドを使用するプレイヤーのキー
		private byte m_key = 6;

		public void Awake()
		{
			if (!G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(m_key))
			{
				return;
			}
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.DEBUFF;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Awake");

			// Zero so that the first command is used on the first LateUpdate.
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
				// No command is used during this frame while the gap is still running.
				m_commandWaitTime -= Time.deltaTime;
				return;
			}

			if (G.g_stageTask.arenaDamageInfo.arenaCommands[m_key].Count <= 0)
			{
				return;
			}

			// Commands run in list order; the head is removed only after UseCommand has been
			// called.
			Task.Command cmd = G.g_stageTask.arenaDamageInfo.arenaCommands[m_key][0];
			G.g_stageTask.m_units[cmd.m_casterid].UseCommand(cmd);
			G.g_stageTask.arenaDamageInfo.arenaCommands[m_key].RemoveAt(0);

			// Example: two commands fire at about 0 and 2.5 s.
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

			if (G.g_stageTask.IsAction())
			{
				return false;
			}

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Finished");
			return true;
		}
	}
}
