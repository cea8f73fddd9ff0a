/*
 * Plays the commands queued under key 3 in the damage info one at a time, using the default
 * camera. Awake sets the phase only if that key exists. Each LateUpdate after the 1.5-second gap
 * passes the first command to its caster's UseCommand and removes it.
 */
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Phase
{
	public class RaidTaunt : PhaseBase
	{
		private float m_commandWaitTime;
		private byte m_key = 3;
		
		public RaidTaunt()
		{
		}

		public void Awake()
		{
			if( !G.g_stageTask.m_DamageInfo.m_commands.ContainsKey( m_key ) ) return;
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TAUNT;
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Awake" );

			m_commandWaitTime = 0.0f;
			G.g_stageTask.CameraChange( eCAMERAINDEX.DEFAULT );
		}

		public void LateUpdate()
		{
			if( !G.g_stageTask.m_DamageInfo.m_commands.ContainsKey( m_key ) ) return;
			
			// 必殺技遅れ中
			if( m_commandWaitTime > 0.0f )
			{
				m_commandWaitTime -= Time.deltaTime;
				return;
			}
			
			// 実行する必殺技が無い場合
			if( G.g_stageTask.m_DamageInfo.m_commands[m_key].Count <= 0 ) return;
			
			// 使用
			Command command = G.g_stageTask.m_DamageInfo.m_commands[m_key][0];
			// The caster is looked up by m_casterid. The entry is removed only after UseCommand,
			// so the list head is the next command to play.
			G.g_stageTask.m_units[ command.m_casterid ].UseCommand( command );
			G.g_stageTask.m_DamageInfo.m_commands[m_key].RemoveAt( 0 );
			
			// 遅れ
			m_commandWaitTime = 1.5f;
		}

		public bool IsFinished()
		{
			if( !G.g_stageTask.m_DamageInfo.m_commands.ContainsKey( m_key ) ) return true;

			// 実行する必殺技がある場合
			if( G.g_stageTask.m_DamageInfo.m_commands[m_key].Count > 0 ) return false;
			
			// 誰かのアクション中
			if( G.g_stageTask.IsAction() ) return false;
			
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Finished" );
			return true;
		}
	}
}
