/*
 * Offline damage-over-time and heal-over-time step whose side is chosen by the constructor's type.
 * Type 1 applies the player list, and type 2 applies the enemy list. Awake applies the effects and
 * starts a 0.5-second hold. IsFinished then advances buff and debuff turns for the same side,
 * player characters for type 1 and the enemy group for type 2, once.
 */
using UnityEngine;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// 持続ダメージ・持続回復。種類1は味方、種類2は敵への効果を反映し、少し待ってからバフ・デバフのターンを進める
	/// </summary>
	public class DotHot : PhaseBase
	{
		private byte type;
		private float waitTime;

		public DotHot(byte type)
		{
			this.type = type;
		}

		public void Awake()
		{
			waitTime = 0.0f;
			switch (type)
			{
				case 1:
					// An empty list returns before the wait is set, so the hold is skipped, but
					// IsFinished still advances buffs.
					if (G.g_stageTask.m_DamageInfo.m_dotAndHotInfo.m_player.Count <= 0) return;
					G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.DOTHOT_ETOP;
					G.g_stageTask.DotHotExec(G.g_stageTask.m_DamageInfo.m_dotAndHotInfo.m_player);
					break;
				case 2:
					if (G.g_stageTask.m_DamageInfo.m_dotAndHotInfo.m_enemy.Count <= 0) return;
					G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.DOTHOT_PTOE;
					G.g_stageTask.DotHotExec(G.g_stageTask.m_DamageInfo.m_dotAndHotInfo.m_enemy);
					break;
			}
			// Half a second lets the applied effects show before buff turns move on.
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

			// The same type picks the side whose buffs advance, so the effects and the buff update
			// stay on one side.
			switch (type)
			{
				case 1:
					foreach (var player in G.g_stageTask.m_players.Values)
					{
						foreach (var character in player.characters.Values)
						{
							character.UpdateBuff();
							character.UpdateDeBuff();
						}
					}
					break;
				case 2:
					foreach (var enemy in G.g_stageTask.m_enemyGroupList)
					{
						enemy.UpdateBuff();
						enemy.UpdateDeBuff();
					}
					break;
			}
			return true;
		}
	}
}
