/*
 * Replays the damage-info commands filed under key 7. Awake has each command's caster unit use it,
 * LateUpdate counts down a 1.5-second wait, and IsFinished reports done once that wait is over and
 * no living player character is still acting. With no commands under the key, nothing is played
 * and IsFinished returns true at once.
 */
using UnityEngine;

namespace LANRIVEX.Phase
{
    public class Apraxia : PhaseBase
    {
        private float m_waitTime;
        private float m_commandWaitTime;
        private byte m_key = 7;

        public void Awake()
        {
            TriLogger.Log("Apraxia:Awake");
            if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key)) return;
            m_waitTime = 1.5f;
            foreach (var command in G.g_stageTask.m_DamageInfo.m_commands[m_key])
            {
                G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
            }

        }

        public void LateUpdate()
        {
            if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key)) return;
            // Counts down only while positive, so the value stops less than one frame's deltaTime
            // below zero.
            if (m_waitTime > 0)
            {
                m_waitTime -= Time.deltaTime;
            }
            else
            {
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
                    if (character.IsDead()) continue;

                    if (character.IsAction()) return false;
                }
            }
            return true;
        }
    }
}
