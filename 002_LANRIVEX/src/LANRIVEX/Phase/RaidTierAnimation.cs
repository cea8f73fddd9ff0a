/*
 * Plays the boss's tier-change motion, cast from the current tier table's change_animation_id,
 * unless that id is 255. The phase ends once the boss unit no longer reports IsAction.
 */
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Phase
{
	public class RaidTierAnimation : PhaseBase
	{
		public RaidTierAnimation()
		{
		}

		public void Awake()
		{
			if( G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.change_animation_id != 255 )
			{
				// ティアチェンモーション再生
				G.g_stageTask.m_units[ G.g_stageTask.m_mainTarget ].PlayMotion( (eUNITMOTION)G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.change_animation_id );
			}
		}

		public void LateUpdate()
		{
		}

		public bool IsFinished()
		{
			if( G.g_stageTask.m_units[ G.g_stageTask.m_mainTarget ].IsAction() ) return false;
			return true;
		}
	}
}
