/*
 * Runs the boss's TierChange in Awake and uses the change camera only when the next turn has no
 * tier skill (skill id 0). IsFinished returns true on its first call and switches back to the
 * default camera, so the phase waits for nothing.
 */
using UnityEngine;

using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Phase
{
	public class RaidTierChange : PhaseBase
	{

		public RaidTierChange()
		{
		}

		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TIERCHANGE;
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Awake" );


			if( G.g_stageTask.m_NextTurnInfo.tierCommands.m_tierSkillInfo.m_skillid == 0 )
			{
				G.g_stageTask.CameraChange( eCAMERAINDEX.CHANGE );
			}

			// ボスのTierチェンジ
			G.g_stageTask.m_units[ G.g_stageTask.m_mainTarget ].TierChange();
		}
		
		public void LateUpdate()
		{
		}

		// 処理終了
		public bool IsFinished()
		{
			G.g_stageTask.CameraChange( eCAMERAINDEX.DEFAULT );

			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Finished" );
			return true;
		}
	}
}
