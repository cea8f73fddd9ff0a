/*
 * Converts one arena action result received from the network. A DamageInfo first decodes the
 * payload. Its commands, guards, per-target dots and shields are then moved into this object's
 * fields, and the guard hits are counted per team.
 */
using System.Collections.Generic;
using LANRIVEX.Protocol;

namespace LANRIVEX.Task
{
    public partial class ArenaDamageInfo
    {
        /// <summary>
        /// キャラクタ毎の疲労の記録
        /// </summary>
        public Dictionary<byte, List<ProtocolTirednessRecord>> tiredness = new Dictionary<byte, List<ProtocolTirednessRecord>>();

        /// <summary>
        /// 通信で届いた行動結果 (読み方はDamageInfoと同じ)。isTierならティア変更の行動
        /// </summary>
        public ArenaDamageInfo(ProtocolDamageInfoArena protocol, bool isTier)
        {
            DamageInfo info = new DamageInfo(protocol.damageInfo, null);
            foreach (KeyValuePair<byte, List<Command>> scene in info.m_commands)
            {
                foreach (Command command in scene.Value)
                {
                    command.m_tier = isTier;
                }
                // With isTier, every scene goes under ACTION_ARENA_TIER, so the payload must hold
                // only one scene; a second scene would make Add throw ArgumentException.
                arenaCommands.Add(isTier ? StageTaskBase.ACTION_ARENA_TIER : scene.Key, scene.Value);
            }
            foreach (List<GuardSkillInfo> guards in info.m_guardInfo.Values)
            {
                foreach (GuardSkillInfo guard in guards)
                {
                    // Guards are keyed by attacker id cast to byte, and a later guard by the same
                    // attacker replaces the earlier one.
                    guardDamages[(byte)guard.m_attackid] = guard;
                    foreach (GuardDamageInfo damage in guard.m_main)
                    {
                        if (G.g_stageTask.GetMyTeam().IsMyTeamMember(damage.m_guardid))
                        {
                            MyTeamGuardNum++;
                        }
                        else
                        {
                            EnemyTeamGuardNum++;
                        }
                    }
                }
            }
            foreach (Dictionary<byte, List<DotDamageInfo>> dots in new Dictionary<byte, List<DotDamageInfo>>[] { info.m_dotAndHotInfo.m_player, info.m_dotAndHotInfo.m_enemy })
            {
                foreach (KeyValuePair<byte, List<DotDamageInfo>> dot in dots)
                {
                    // The player and enemy maps merge into one, and an enemy entry with a key the
                    // player map already holds replaces that player's list.
                    dotAndHots[dot.Key] = dot.Value;
                }
            }
            shields = info.m_shields;
            shieldEnds = info.m_shieldEndInfo;
            // This replaces the empty dictionary from the field initializer.
            tiredness = protocol.tiredness;
        }
    }
}
