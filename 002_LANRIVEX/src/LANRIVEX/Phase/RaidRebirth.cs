/*
 * Replays the queued rebirth commands one per 1.5 seconds under the buff camera: LateUpdate counts
 * down the gap, then has the first command's caster use it and removes it from the list. With no
 * rebirth entry, every method returns at once and the phase ends untouched. Otherwise it ends when
 * the list is empty and the stage reports no unit acting.
 */
using UnityEngine;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// 蘇生スキルを1.5秒おきに再生する
	/// </summary>
	public class RaidRebirth : PhaseBase
	{
		private float m_commandWaitTime;
		private byte m_key = StageTaskBase.ACTION_REBIRTH;

		public void Awake()
		{
			if( !G.g_stageTask.m_DamageInfo.m_commands.ContainsKey( m_key ) ) return;
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.REBIRTH;
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Awake" );

			m_commandWaitTime = 0.0f;
			G.g_stageTask.CameraChange( eCAMERAINDEX.BUFF_DEBUFF );
		}

		public void LateUpdate()
		{
			if( !G.g_stageTask.m_DamageInfo.m_commands.ContainsKey( m_key ) ) return;

			if( m_commandWaitTime > 0.0f )
			{
				m_commandWaitTime -= Time.deltaTime;
				return;
			}

			// An entry with an empty list plays nothing; IsFinished then only waits on IsAction.
			if( G.g_stageTask.m_DamageInfo.m_commands[m_key].Count <= 0 ) return;

			Command command = G.g_stageTask.m_DamageInfo.m_commands[m_key][0];
			G.g_stageTask.m_units[ command.m_casterid ].UseCommand( command );
			G.g_stageTask.m_DamageInfo.m_commands[m_key].RemoveAt( 0 );

			m_commandWaitTime = 1.5f;
		}

		public bool IsFinished()
		{
			if( !G.g_stageTask.m_DamageInfo.m_commands.ContainsKey( m_key ) ) return true;

			if( G.g_stageTask.m_DamageInfo.m_commands[m_key].Count > 0 ) return false;

			if( G.g_stageTask.IsAction() ) return false;

			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Finished" );
			return true;
		}
	}
}
