/*
 * Uses the buff and heal commands stored under key 2, one every 1.5 seconds, removing each from
 * the front of the shared list as it is used. The phase finishes once the list is empty and
 * IsAction reports false. Without key 2, the phase does nothing and finishes at once.
 */
using UnityEngine;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	public class RaidBuffHeal : PhaseBase
	{
		private float m_commandWaitTime;
		private byte m_key = 2;

		public void Awake()
		{
			if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
			{
				return;
			}

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.BUFFHEAL;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
			m_commandWaitTime = 0.0f;

			//配信用
			G.g_stageTask.CameraChange(eCAMERAINDEX.BUFF_DEBUFF);
		}

		public void LateUpdate()
		{
			if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
			{
				return;
			}

			if (m_commandWaitTime > 0.0f)
			{
				m_commandWaitTime -= Time.deltaTime;
				return;
			}

			if (G.g_stageTask.m_DamageInfo.m_commands[m_key].Count <= 0)
			{
				return;
			}

			// The first command fires on the first LateUpdate because Awake sets the wait to 0, so
			// three commands fire at about 0, 1.5 and 3 seconds.
			Command command = G.g_stageTask.m_DamageInfo.m_commands[m_key][0];
			G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
			G.g_stageTask.m_DamageInfo.m_commands[m_key].RemoveAt(0);
			m_commandWaitTime = 1.5f;
		}

		public bool IsFinished()
		{
			if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
			{
				return true;
			}

			if (G.g_stageTask.m_DamageInfo.m_commands[m_key].Count > 0)
			{
				return false;
			}

			if (G.g_stageTask.IsAction())
			{
				return false;
			}

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	
	}
}
