/*
 * Applies the turn's damage-over-time and heal-over-time list, then holds for half a second. After
 * that, it advances buff and debuff turns for every character on both sides. With an empty list,
 * Awake applies nothing and starts no wait. The buff and debuff advance still runs on the first
 * IsFinished call.
 */
using UnityEngine;
using LANRIVEX.Controller;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// 持続ダメージ・持続回復を反映し、少し待ってから両チームのバフ・デバフのターンを進める
	/// </summary>
	public class ArenaDotHot : PhaseBase
	{
		float waitTime;

		public void Awake()
		{
			// The wait is reset first, so the early return below leaves no wait left from an
			// earlier run.
			waitTime = 0.0f;
			if (G.g_stageTask.arenaDamageInfo.dotAndHots.Count <= 0)
			{
				return;
			}

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.DOTHOT_PTOE;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Awake");

			G.g_stageTask.DotHotExec(G.g_stageTask.arenaDamageInfo.dotAndHots);
			// Half a second lets the applied effects show before the buff turns move on.
			waitTime = 0.5f;
		}

		public void LateUpdate()
		{
			if (waitTime > 0.0f)
			{
				waitTime -= Time.deltaTime;
			}
		}

		public bool IsFinished()
		{
			if (waitTime > 0.0f)
			{
				return false;
			}

			// This runs inside IsFinished only after the wait has ended, and the same call returns
			// true, so it happens once per phase.
			foreach (PlayerController player in G.g_stageTask.GetPlayersController())
			{
				foreach (var character in player.characters.Values)
				{
					character.UpdateBuff();
					character.UpdateDeBuff();
				}
			}
			foreach (PlayerController player in G.g_stageTask.GetEnemiesController())
			{
				foreach (var character in player.characters.Values)
				{
					character.UpdateBuff();
					character.UpdateDeBuff();
				}
			}

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Finished");
			return true;
		}
	}
}
