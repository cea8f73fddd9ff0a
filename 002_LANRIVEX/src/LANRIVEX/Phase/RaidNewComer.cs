/*
 * Shows the newcomer panel for 2 seconds when a lane that was an NPC at the previous Awake is now
 * a user. Awake compares each player's NPC flag with m_isNpc and then stores the new flag, so the
 * comparison always looks one Awake back. LateUpdate hides the panel and restores the camera when
 * the time runs out.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// NPCだったレーンにユーザーが参戦したターンに、新規参戦の表示を2秒出す
	/// </summary>
	public class RaidNewComer : PhaseBase
	{
		/// <summary>
		/// 前のターンに見た各レーンのNPCフラグ
		/// </summary>
		private Dictionary<eLANETYPE, bool> m_isNpc = new Dictionary<eLANETYPE, bool>();
		private float waitTime;

		public void Awake()
		{
			waitTime = 0.0f;

			//ゲーム終了の通知が来ていたため、処理を破棄し次に移行
			if (G.g_stageTask.m_IsPushGameEndReceive) return;

			bool isNewComer = false;
			foreach (var player in G.g_stageTask.m_players.Values)
			{
				// A lane seen for the first time has no entry and never counts; for example true
				// then false is a newcomer, while false then false or a first false is not.
				if (m_isNpc.ContainsKey(player.userinfo.lane) && m_isNpc[player.userinfo.lane] && !player.userinfo.isNpc)
				{
					isNewComer = true;
				}
				// The loop does not stop at the first newcomer, so every lane's flag is recorded.
				m_isNpc[player.userinfo.lane] = player.userinfo.isNpc;
			}

			if (!isNewComer) return;

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.NEWCOMER;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			G.g_stageTask.CameraChange(eCAMERAINDEX.NEW_COMER);
			G.g_stageTask.m_uiManager.setActive(G.g_stageTask.m_uiids[eUIID.BATTLENEWCOMER], true);
			waitTime = 2.0f;
		}

		public void LateUpdate()
		{
			if (waitTime > 0.0f)
			{
				waitTime -= Time.deltaTime;
				// The panel is hidden in the same frame the time crosses zero, before IsFinished
				// can report done.
				if (waitTime <= 0.0f)
				{
					G.g_stageTask.m_uiManager.setActive(G.g_stageTask.m_uiids[eUIID.BATTLENEWCOMER], false);
					G.g_stageTask.CameraChange(eCAMERAINDEX.DEFAULT);
				}
			}
		}

		public bool IsFinished()
		{
			if (waitTime > 0.0f) return false;

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}
}
