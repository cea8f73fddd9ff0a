/*
 * Plays the commands queued in DamageInfo.m_commands under one fixed key, one at a time, with 1.5
 * seconds between them. If that key is missing, Awake and LateUpdate do nothing and IsFinished
 * returns true at once. Otherwise the phase ends only when the list is empty and IsAction reports
 * false.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LANRIVEX.Units;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Controller;
using LANRIVEX.Managers;
namespace LANRIVEX.Phase
{
	public class RaidDebuff : PhaseBase
	{
		float m_commandWaitTime;
		/// <summary>
		/// Key into m_commands for the list this phase drains.
		/// </summary>
		byte m_key = 6;
		
		public RaidDebuff ()
		{
		}

		public void Awake() 
		{
			if(!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
			{
				return;
			}
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.DEBUFF;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase+":Awake");
			m_commandWaitTime = 0f;

			G.g_stageTask.CameraChange(eCAMERAINDEX.DEFAULT);
			
		}
		
		public void LateUpdate() 
		{
			if(!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
			{
				return;
			}

			// The wait starts at 0, so the first command runs on the first LateUpdate.
			if (m_commandWaitTime > 0f)
			{
				m_commandWaitTime -= Time.deltaTime;
				return;
			}
			if (G.g_stageTask.m_DamageInfo.m_commands[m_key].Count <= 0)
				return;
			
			// The head command runs on its caster before it is removed, so the list stays
			// non-empty while UseCommand runs.
			var command = G.g_stageTask.m_DamageInfo.m_commands[m_key][0];
			
			G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
			
			G.g_stageTask.m_DamageInfo.m_commands[m_key].RemoveAt(0);
			m_commandWaitTime = 1.5f;
		}
		
		public bool IsFinished() 
		{
			if(!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
			{
				return true;
			}
			if (G.g_stageTask.m_DamageInfo.m_commands[m_key].Count > 0)
				return false;
		
			if(G.g_stageTask.IsAction())
				return false;

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase+":Finished");
			return true;
		}
		
	}
}
