/*
 * Applies damage- and heal-over-time results for one side, chosen by the constructor's type: 1
 * uses the player list, 2 the enemy list. Awake runs DotHotExec and waits 0.5 seconds. When time
 * is up, IsFinished updates buffs and debuffs once on every unit of that side. If a faint ball has
 * dropped, it clears the ball and waits 2 more seconds. A received win ends every method early.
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
	public class RaidDotHot : PhaseBase
	{
		/// <summary>
		/// Selects the side: 1 for player characters, 2 for the enemy group. Any other value skips
		/// processing but still waits 0.5 seconds.
		/// </summary>
		byte type = 0;
		float waitTime;
		bool isUpdate;
		
		public RaidDotHot (byte type)
		{ 
			this.type = type;
		}

		public void Awake() 
		{
			// When the game end has been received as a win, Awake does nothing and IsFinished
			// returns true.
			if(G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN){ return; }
			waitTime = 0f;
			isUpdate = false;
			switch(type)
			{
			    //味方の異常処理
				case 1:
					// With no damage info or an empty list, Awake returns with waitTime at 0, so
					// IsFinished goes straight to the buff update.
					if(G.g_stageTask.m_DamageInfo==null)
					{
						waitTime = 0;
						return;
					}
					if (G.g_stageTask.m_DamageInfo.m_dotAndHotInfo.m_player.Count <= 0)
					{
						return;
					}
					
					G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.DOTHOT_ETOP;
					G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase+":Awake");

					G.g_stageTask.DotHotExec(G.g_stageTask.m_DamageInfo.m_dotAndHotInfo.m_player);
					
					break;
				//敵の異常処理被ダメ
				case 2:
					if(G.g_stageTask.m_DamageInfo==null)
					{
						waitTime = 0;
						return;
					}
					if (G.g_stageTask.m_DamageInfo.m_dotAndHotInfo.m_enemy.Count <= 0)
					{
						return;
					}
					
					G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.DOTHOT_PTOE;
					G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase+":Awake");

					G.g_stageTask.DotHotExec(G.g_stageTask.m_DamageInfo.m_dotAndHotInfo.m_enemy);

					break;
			}
			// Reached after DotHotExec runs, or when type matches neither case.
			waitTime = 0.5f;
			
		}
		
		public void LateUpdate() 
		{
			if(G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN){ return; }
			if(waitTime<=0)
			{
				return;
			}
			
		    waitTime -= Time.deltaTime;
		}

		public bool IsFinished() 
		{
			if(G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN){ return true; }
			if (waitTime<=0)
			{
				// isUpdate makes the buff pass run at most once. The second time through, after
				// the 2-second ball wait, the phase finishes directly.
				if(!isUpdate)
				{
					byte w_buffsCount = 0;
					switch(type)
					{
						case 1:
							foreach(var w_player in G.g_stageTask.m_players.Values)
							{
								foreach(var w_chara in w_player.characters.Values)
								{
									w_chara.UpdateBuff();
									w_chara.UpdateDeBuff();
									w_buffsCount += w_chara.Param.LeftBuffs();
								}
							}
						break;
						case 2:
							foreach(var w_enemy in G.g_stageTask.m_enemyGroupList)
							{
								w_enemy.UpdateBuff();
								w_enemy.UpdateDeBuff();
								w_buffsCount += w_enemy.Param.LeftBuffs();
							}
						break;
					}
					
		            // A dropped faint ball is cleared after the buff pass and extends the phase by
		            // 2 seconds.
		            if (G.g_stageTask.m_faintBallController.IsDropedBall()) {
		                G.g_stageTask.m_faintBallController.ClearanceBallForBoss();
		                waitTime = 2.0f;
						isUpdate = true;
						return false;
				    }
				}
				G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase+":Finished");
				return true;
			}
			else
				return false;
		}
	}
}
