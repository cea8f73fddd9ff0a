/*
 * Reads charge_skill_id from the current tier table and, when it is set, inputs that skill for
 * every living enemy in its lane. The phase finishes at once.
 */
namespace LANRIVEX.Phase
{
	/// <summary>
	/// 敵のコマンド入力。ティアに技があれば、生きている敵がその技をこのターンに使う
	/// </summary>
	public class EnemyCommandInput : PhaseBase
	{
		public void Awake()
		{
			if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable == null)
			{
				return;
			}

			ushort skillid = G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_id;
			// A skill id of 0 is skipped, as is a missing tier table.
			if (skillid == 0)
			{
				return;
			}

			foreach (var enemy in G.g_stageTask.m_enemyGroupList)
			{
				if (enemy.IsDead())
				{
					continue;
				}
				// Each living enemy receives the same skill id along with its own id and lane.
				G.g_stageTask.m_offlineBattleController.InputEnemySkill(enemy.LocalNpcID, skillid, enemy.Lane);
			}
		}

		public void LateUpdate()
		{
		}

		public bool IsFinished()
		{
			return true;
		}
	}
}
