/*
 * Uses every queued small-enemy attack from the center, left and right lists, then drains the boss
 * command queue, all in Awake. A 1.5-second hold starts only if at least one command was used.
 * After the hold, the phase waits until no living enemy is acting.
 */
using UnityEngine;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// 敵の攻撃をまとめて使い、1.5秒待ってから、敵の行動が終わるのを待つ
	/// </summary>
	public class EnemyAttack : PhaseBase
	{
		/// <summary>
		/// This order is the order in which the casters are triggered.
		/// </summary>
		private static readonly byte[] m_keys = { StageTaskBase.ACTION_ATTACK_ZAKO_CENTER, StageTaskBase.ACTION_ATTACK_ZAKO_LEFT, StageTaskBase.ACTION_ATTACK_ZAKO_RIGHT };

		private float m_waitTime;

		public void Awake()
		{
			// The wait stays zero when no command is found, so IsFinished only checks enemy
			// actions.
			m_waitTime = 0.0f;

			foreach (byte key in m_keys)
			{
				if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(key)) continue;
				foreach (var command in G.g_stageTask.m_DamageInfo.m_commands[key])
				{
					G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
					m_waitTime = 1.5f;
				}
			}
			// Dequeue empties the boss queue, while the small-enemy lists above are only read.
			while (G.g_stageTask.m_DamageInfo.m_bossCommands.Count > 0)
			{
				Command command = G.g_stageTask.m_DamageInfo.m_bossCommands.Dequeue();
				G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
				m_waitTime = 1.5f;
			}
		}

		public void LateUpdate()
		{
			m_waitTime -= Time.deltaTime;
		}

		public bool IsFinished()
		{
			if (m_waitTime > 0) return false;

			foreach (var enemy in G.g_stageTask.m_enemyGroupList)
			{
				if (enemy.IsDead()) continue;
				if (enemy.IsAction()) return false;
			}
			return true;
		}
	}
}
