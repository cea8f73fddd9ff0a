/*
 * Plays every queued shield command in one go in Awake, then holds for 1.5 seconds of frame time
 * before checking whether any living character of any player is still acting. Without a shield
 * entry nothing is played and IsFinished reports done at once, before m_waitTime is read. Used
 * commands stay in the list.
 */
using UnityEngine;

namespace LANRIVEX.Phase
{
    /// <summary>
    /// シールドスキルをまとめて使い、1.5秒待ってから、生きているプレイヤーの行動が終わるのを待つ
    /// </summary>
    public class Shield : PhaseBase
    {
        private float m_waitTime;
        private byte   m_key = LANRIVEX.Task.StageTaskBase.ACTION_SHIELD;

        public void Awake()
        {
            TriLogger.Log("Shield:Awake");
            if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key)) return;
            m_waitTime   = 1.5f;
            foreach (var command in G.g_stageTask.m_DamageInfo.m_commands[m_key])
            {
                G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
            }
            
        }

        public void LateUpdate()
        {
            if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key)) return;
			m_waitTime -= Time.deltaTime;
			if (m_waitTime <= 0f) {
                return;
			}
            

        }

        public bool IsFinished()
        {
            if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
            {
                return true;
			}
            if (m_waitTime > 0) return false;
            foreach (var player in G.g_stageTask.m_players.Values)
            {

                foreach (var character in player.characters.Values)
                {
                    // Dead characters are skipped, so only living ones can keep the phase open.
                    if (character.IsDead()) continue;

                    if (character.IsAction()) return false;
				}
            }
            return true;
        }
    }
}
