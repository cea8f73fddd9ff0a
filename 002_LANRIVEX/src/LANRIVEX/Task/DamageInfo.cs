/*
 * Parses one turn's action results from nested dictionaries and lists into the structures the
 * phases replay. The constructor copies the chosen skills, then reads commands, damage or healing
 * over time, and spent shields, in that order. ReadCommand builds a Command for each entry and
 * fills its main and sub slots from their targets, guards and shields. It counts hits and files
 * the command by scene: the boss attack queue, the counter queues, the single charge or tier slot,
 * or the per-scene command lists. Missing keys read as 0, false or an empty list, so absent
 * sections are skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using LANRIVEX.Units;

namespace LANRIVEX.Task
{
    /// <summary>
    /// 1ターン分の行動結果。フェーズはここから演出を再生する
    /// </summary>
    public partial class DamageInfo
    {
        /// <summary>
        /// 尽きたシールド (場面毎)
        /// </summary>
        public class ShieldEndInfo
        {
            /// <summary>
            /// Keyed by the "scene" byte of each "shield_ends" entry.
            /// </summary>
            public Dictionary<byte, List<ShieldEndDetail>> m_shieldEnds = new Dictionary<byte, List<ShieldEndDetail>>();
        }

        /// <summary>
        /// ターン終了時の持続ダメージ・持続回復 (対象毎)
        /// </summary>
        public class DotAndHotInfo
        {
            /// <summary>
            /// A "dot_hot" entry with "player" true goes under m_player; false or missing goes
            /// under m_enemy. Both are keyed by the "target" byte.
            /// </summary>
            public Dictionary<byte, List<DotDamageInfo>> m_player = new Dictionary<byte, List<DotDamageInfo>>();
            public Dictionary<byte, List<DotDamageInfo>> m_enemy = new Dictionary<byte, List<DotDamageInfo>>();
        }

        /// <summary>
        /// コンボ(プリヴァヴァン)のダメージ
        /// </summary>
        public class PrivavanDamage
        {
            public eEFFECTTYPE m_effectType;
            public uint m_damage;
            public uint m_bossdamage;
        }

        // 場面(アクショングループ)毎のコマンド
        public Dictionary<byte, List<Command>> m_commands = new Dictionary<byte, List<Command>>();
        /// <summary>
        /// Boss lane attacks, kept in the order they were read.
        /// </summary>
        public Queue<Command> m_bossCommands = new Queue<Command>();
        /// <summary>
        /// Counter commands, queued under the command's raw "group" byte.
        /// </summary>
        public Dictionary<byte, Queue<Command>> m_bossCounter = new Dictionary<byte, Queue<Command>>();
        public Dictionary<byte, List<Command>> deadCommands = new Dictionary<byte, List<Command>>();
        /// <summary>
        /// Each charge-skill command read replaces the previous one; this stays an empty Command
        /// when none arrives.
        /// </summary>
        public Command m_chargeSkillInfo = new Command();
        /// <summary>
        /// Holds the last tier command read, with m_tier set; it stays an empty Command when none
        /// arrives.
        /// </summary>
        public Command m_tierSkillInfo = new Command();
        public byte m_cancelPoint;

        /// <summary>
        /// Holds one shield object per scene and effect type; ReadShield appends new records to an
        /// existing one.
        /// </summary>
        public List<ShieldBase> m_shields = new List<ShieldBase>();
        public ShieldEndInfo m_shieldEndInfo = new ShieldEndInfo();
        public DotAndHotInfo m_dotAndHotInfo = new DotAndHotInfo();
        /// <summary>
        /// Keyed by the code from GuardCodeOf; each list gets one GuardSkillInfo per command that
        /// had any guard entries.
        /// </summary>
        public Dictionary<eGUARDCODE, List<GuardSkillInfo>> m_guardInfo = new Dictionary<eGUARDCODE, List<GuardSkillInfo>>();
        public Dictionary<byte, PrivavanDamage> m_privavanDamage = new Dictionary<byte, PrivavanDamage>();
        public List<byte> m_privavanCasters = new List<byte>();
        public uint m_FaintDamage;

        /// <summary>
        /// プレイヤーの攻撃による対象毎のダメージ件数
        /// </summary>
        public Dictionary<byte, int> PlayerDamageNums = new Dictionary<byte, int>();

        /// <summary>
        /// このターンにプレイヤーが選んだスキル
        /// </summary>
        public Dictionary<byte, PlayerSkill> m_selectedSkills = new Dictionary<byte, PlayerSkill>();

        public DamageInfo()
        {
        }

        /// <summary>
        /// Damage.DamageInfo.ToH() の形から作る
        /// </summary>
        public DamageInfo(IDictionary obj, Dictionary<byte, PlayerSkill> selectedSkills)
        {
            // A null argument keeps the empty dictionary. Otherwise the entries are copied into a
            // new dictionary, so later changes to the caller's dictionary do not show here.
            if (selectedSkills != null)
            {
                m_selectedSkills = new Dictionary<byte, PlayerSkill>(selectedSkills);
            }

            // A null obj also works: List returns an empty array for every key, giving an empty
            // result.
            foreach (IDictionary cmd in List(obj, "commands"))
            {
                ReadCommand(cmd);
            }

            foreach (IDictionary dot in List(obj, "dot_hot"))
            {
                DotDamageInfo info = new DotDamageInfo();
                info.m_effecttype = (eEFFECTTYPE)Byte(dot, "effect");
                info.m_damage = UInt(dot, "damage");
                info.m_bossdamage = UInt(dot, "body");
                // A "dot_hot" entry without a "player" key reads false and is filed as enemy.
                Dictionary<byte, List<DotDamageInfo>> dict = Bool(dot, "player") ? m_dotAndHotInfo.m_player : m_dotAndHotInfo.m_enemy;
                Add(dict, Byte(dot, "target"), info);
            }

            foreach (IDictionary end in List(obj, "shield_ends"))
            {
                ShieldEndDetail detail = new ShieldEndDetail();
                detail.m_npcid = Byte(end, "npc");
                detail.m_effecttype = (eEFFECTTYPE)Byte(end, "effect");
                Add(m_shieldEndInfo.m_shieldEnds, Byte(end, "scene"), detail);
            }
        }

        private void ReadCommand(IDictionary cmd)
        {
            // type, group and lane together choose the scene through SceneOf.
            int type = Int(cmd, "type");
            byte group = Byte(cmd, "group");
            byte lane = Byte(cmd, "lane");

            Command command = new Command();
            command.m_casterid = Byte(cmd, "caster");
            command.m_skillid = (ushort)Int(cmd, "skill");
            command.m_lane = (eLANETYPE)lane;

            // Caster IDs below Param.PLAYER_MAX count as players; only they can add to
            // PlayerDamageNums.
            bool isPlayer = command.m_casterid < Param.PLAYER_MAX;
            // effect1 belongs to the main section and effect2 to the sub section, matched through
            // index i.
            eEFFECTTYPE[] effects = { (eEFFECTTYPE)Byte(cmd, "effect1"), (eEFFECTTYPE)Byte(cmd, "effect2") };
            string[] sections = { "main", "sub" };
            // Created on the first guard entry of either section and shared by both, so one
            // command yields at most one GuardSkillInfo.
            GuardSkillInfo guardSkillInfo = null;

            for (int i = 0; i < sections.Length; i++)
            {
                // A missing key reads as null through the non-generic indexer and the section is
                // skipped; a value that is not a dictionary makes the cast throw.
                IDictionary section = (IDictionary)cmd[sections[i]];
                if (section == null)
                {
                    continue;
                }
                // Hits are counted for PlayerDamageNums only when this section's effect is direct
                // damage or vaporize.
                bool countDamage = isPlayer && (effects[i] == eEFFECTTYPE.DIRECT_DAMAGE || effects[i] == eEFFECTTYPE.VAPORIZE);

                foreach (IDictionary t in List(section, "targets"))
                {
                    CommandSkillInfo info = new CommandSkillInfo();
                    info.m_targetid = Byte(t, "target");
                    foreach (IDictionary d in List(t, "damages"))
                    {
                        CommandSkillDamageInfo damage = ReadDamage(d);
                        info.m_skilldamageinfos.Add(damage);
                        if (damage.m_effecttype == eEFFECTTYPE.STUN_OR_SLEEP)
                        {
                            command.m_isStunOrSleep = true;
                        }
                        // Every record whose effect is neither 0 nor STUN_OR_SLEEP counts as a
                        // hit. Example: a player command with main effect DIRECT_DAMAGE hits
                        // target 7 with two such records, so AttackNum[7] becomes 2 and
                        // PlayerDamageNums[7] rises by 2.
                        if ((byte)damage.m_effecttype != 0 && damage.m_effecttype != eEFFECTTYPE.STUN_OR_SLEEP)
                        {
                            Count(command.AttackNum, info.m_targetid);
                            if (countDamage)
                            {
                                Count(PlayerDamageNums, info.m_targetid);
                            }
                        }
                    }
                    // The target entry is added even if it has no damage records, so it still
                    // shows up in the slot.
                    command.m_skill[i].m_skillinfos.Add(info);
                }

                foreach (IDictionary g in List(section, "guards"))
                {
                    GuardDamageInfo guard = new GuardDamageInfo();
                    guard.m_guardid = Byte(g, "guard");
                    guard.m_supportid = Byte(g, "support");
                    // A missing "success" key reads as false here.
                    guard.m_success = Bool(g, "success");
                    foreach (IDictionary d in List(g, "guard_damages"))
                    {
                        guard.m_guardDamage.Add(ReadDamage(d));
                    }
                    foreach (IDictionary d in List(g, "support_damages"))
                    {
                        guard.m_supportDamage.Add(ReadDamage(d));
                    }
                    if (guardSkillInfo == null)
                    {
                        guardSkillInfo = new GuardSkillInfo();
                        guardSkillInfo.m_attackid = command.m_casterid;
                        guardSkillInfo.m_attackskillid = command.m_skillid;
                    }
                    (i == 0 ? guardSkillInfo.m_main : guardSkillInfo.m_sub).Add(guard);
                }

                foreach (IDictionary s in List(section, "shields"))
                {
                    // Shields use the full scene, including the command's group.
                    ReadShield(s, SceneOf(type, group, lane));
                }
            }

            if (guardSkillInfo != null)
            {
                // The group is passed as 0 so the guard code depends only on type and lane, never
                // on the action group.
                eGUARDCODE code = GuardCodeOf(SceneOf(type, 0, lane), lane);
                if (!m_guardInfo.ContainsKey(code))
                {
                    m_guardInfo.Add(code, new List<GuardSkillInfo>());
                }
                m_guardInfo[code].Add(guardSkillInfo);
            }

            byte scene = SceneOf(type, group, lane);
            // This range check treats the boss center-to-right attack scenes as consecutive
            // numbers, the same way SceneOf adds the lane index to the center scene.
            if (scene >= StageTaskBase.ACTION_BOSS_CENTER_ATTACK && scene <= StageTaskBase.ACTION_BOSS_RIGHT_ATTACK)
            {
                m_bossCommands.Enqueue(command);
            }
            else if (scene == StageTaskBase.ACTION_BOSS_COUNTER)
            {
                if (!m_bossCounter.ContainsKey(group))
                {
                    m_bossCounter.Add(group, new Queue<Command>());
                }
                m_bossCounter[group].Enqueue(command);
            }
            else if (scene == StageTaskBase.ACTION_BOSS_CHARGESKILL)
            {
                // A later charge-skill command replaces an earlier one.
                m_chargeSkillInfo = command;
            }
            else if (scene == StageTaskBase.ACTION_BOSS_TIER)
            {
                command.m_tier = true;
                // Only the last tier command is kept, marked with m_tier.
                m_tierSkillInfo = command;
            }
            else
            {
                // All other scenes, including player skill groups, collect their commands in read
                // order.
                Add(m_commands, scene, command);
            }
        }

        /// <summary>
        /// アクションの場面: プレイヤーは技のグループ、敵の攻撃 (eSceneGroupか中央レーンの場面) はレーンの攻撃の場面
        /// </summary>
        private static byte SceneOf(int type, byte group, byte lane)
        {
            // A nonzero group is used as the scene directly.
            if (group != 0)
            {
                return group;
            }
            // Lanes 0 and 1 both give index 0, and lane 3 gives 2. Example: group 0, lane 3 and
            // type ENEMY_ATTACK give ACTION_BOSS_CENTER_ATTACK + 2.
            byte index = (byte)(lane > 0 ? lane - 1 : 0);
            if (type == (int)eSceneGroup.ENEMY_ATTACK || type == StageTaskBase.ACTION_BOSS_CENTER_ATTACK)
            {
                return (byte)(StageTaskBase.ACTION_BOSS_CENTER_ATTACK + index);
            }
            if (type == (int)eSceneGroup.ZAKO_ATTACK || type == StageTaskBase.ACTION_ATTACK_ZAKO_CENTER)
            {
                return (byte)(StageTaskBase.ACTION_ATTACK_ZAKO_CENTER + index);
            }
            // Any other type is returned unchanged as the scene.
            return (byte)type;
        }

        private static eGUARDCODE GuardCodeOf(int type, byte lane)
        {
            byte index = (byte)(lane > 0 ? lane - 1 : 0);
            // The charge skill ignores the lane. A counter at lane 2 gives KEY_COUNTER_LANE1 + 1,
            // and any other scene gives KEY_LANE1 plus the lane index.
            switch (type)
            {
                case StageTaskBase.ACTION_BOSS_CHARGESKILL:
                    return eGUARDCODE.KEY_CHARGE;
                case StageTaskBase.ACTION_BOSS_COUNTER:
                    return (eGUARDCODE)((byte)eGUARDCODE.KEY_COUNTER_LANE1 + index);
            }
            return (eGUARDCODE)((byte)eGUARDCODE.KEY_LANE1 + index);
        }

        private void ReadShield(IDictionary s, byte scene)
        {
            eEFFECTTYPE effect = (eEFFECTTYPE)Byte(s, "effect");
            // Records with the same scene and m_seffecttype as an existing shield are merged into
            // that shield.
            ShieldBase shield = m_shields.Find(tmp => tmp.m_scene == scene && tmp.m_seffecttype == effect);
            if (shield == null)
            {
                switch (effect)
                {
                    case eEFFECTTYPE.SHIELD_COUNTER: shield = new CounterShield(); break;
                    case eEFFECTTYPE.SHIELD_HEAL: shield = new HealShield(); break;
                    case eEFFECTTYPE.SHIELD_REBIRTH: shield = new RebirthShield(); break;
                    case eEFFECTTYPE.SHIELD_STUN: shield = new StunShield(); break;
                    // Any other effect type is ignored and creates no shield.
                    default: return;
                }
                shield.m_scene = scene;
                m_shields.Add(shield);
            }

            // Each entry becomes one record on the matching subclass. The keys read differ by
            // type, but "holder" is always stored as the action ID.
            switch (effect)
            {
                case eEFFECTTYPE.SHIELD_COUNTER:
                    CounterShield.CounterInfo counter = new CounterShield.CounterInfo();
                    counter.m_actionid = Byte(s, "holder");
                    counter.m_targetid = Byte(s, "target");
                    counter.m_damage = UInt(s, "damage");
                    counter.m_bossdamage = UInt(s, "body");
                    counter.m_effecttype = (eEFFECTTYPE)Byte(s, "result");
                    ((CounterShield)shield).m_infos.Add(counter);
                    break;
                case eEFFECTTYPE.SHIELD_HEAL:
                    HealShield.HealInfo heal = new HealShield.HealInfo();
                    heal.m_actionid = Byte(s, "holder");
                    heal.m_heal = UInt(s, "heal");
                    // For heal shields, the "target" value is stored as the caster's local NPC ID.
                    heal.m_casterLocalNpcID = Byte(s, "target");
                    ((HealShield)shield).m_infos.Add(heal);
                    break;
                case eEFFECTTYPE.SHIELD_REBIRTH:
                    RebirthShield.RebirthInfo rebirth = new RebirthShield.RebirthInfo();
                    rebirth.m_actionid = Byte(s, "holder");
                    rebirth.m_targetid = Byte(s, "target");
                    rebirth.m_heal = UInt(s, "heal");
                    rebirth.m_maxhp = UInt(s, "maxhp");
                    rebirth.m_casterLocalNpcID = Byte(s, "caster");
                    ((RebirthShield)shield).m_infos.Add(rebirth);
                    break;
                case eEFFECTTYPE.SHIELD_STUN:
                    StunShield.StunInfo stun = new StunShield.StunInfo();
                    stun.m_actionid = Byte(s, "holder");
                    stun.m_targetid = Byte(s, "target");
                    stun.m_effecttype = (eEFFECTTYPE)Byte(s, "result");
                    stun.m_turn = Byte(s, "turn");
                    ((StunShield)shield).m_infos.Add(stun);
                    break;
            }
        }

        private static CommandSkillDamageInfo ReadDamage(IDictionary d)
        {
            CommandSkillDamageInfo damage = new CommandSkillDamageInfo();
            damage.m_effecttype = (eEFFECTTYPE)Byte(d, "effect");
            damage.m_damage = UInt(d, "damage");
            damage.m_bossdamage = UInt(d, "body");
            damage.m_turn = Byte(d, "turn");
            // 解除されたバフ・デバフは [残りターン, エフェクトタイプ]
            foreach (IList option in List(d, "options"))
            {
                // An option with fewer than two elements is skipped instead of throwing on the
                // index.
                if (option.Count < 2)
                {
                    continue;
                }
                CommandSkillShieldInfo shield = new CommandSkillShieldInfo();
                // Convert.ToByte throws OverflowException for values outside 0 to 255.
                shield.m_turn = Convert.ToByte(option[0]);
                shield.m_effecttype = (eEFFECTTYPE)Convert.ToByte(option[1]);
                damage.m_shieldinfo.Add(shield);
            }
            return damage;
        }

        private static void Count(Dictionary<byte, int> dict, byte key)
        {
            int count;
            dict.TryGetValue(key, out count);
            // TryGetValue leaves count at 0 for a new key, so the first call stores 1 and the next
            // stores 2.
            dict[key] = count + 1;
        }

        private static void Add<T>(Dictionary<byte, List<T>> dict, byte key, T value)
        {
            // The list is created on the first use of a key, so callers never check for it.
            if (!dict.ContainsKey(key))
            {
                dict.Add(key, new List<T>());
            }
            dict[key].Add(value);
        }

        private static IList List(IDictionary obj, string key)
        {
            // A null obj, missing key or null value all return an empty array, so callers can loop
            // without checks; a value that is not a list makes the cast throw.
            if (obj == null || !obj.Contains(key) || obj[key] == null)
            {
                return new object[0];
            }
            return (IList)obj[key];
        }

        /// <summary>
        /// Missing keys give 0 (or false for Bool) instead of throwing. Present values go through
        /// Convert, which throws when a value does not fit the target type.
        /// </summary>
        private static int Int(IDictionary obj, string key) { return obj.Contains(key) ? Convert.ToInt32(obj[key]) : 0; }
        private static byte Byte(IDictionary obj, string key) { return obj.Contains(key) ? Convert.ToByte(obj[key]) : (byte)0; }
        private static uint UInt(IDictionary obj, string key) { return obj.Contains(key) ? Convert.ToUInt32(obj[key]) : 0; }
        private static bool Bool(IDictionary obj, string key) { return obj.Contains(key) && Convert.ToBoolean(obj[key]); }

        public override string ToString()
        {
            // Only the per-scene commands and the boss queue are shown; counters, charge, tier,
            // shields and damage over time are left out. Enumerating the queue does not dequeue
            // anything.
            string text = "[DamageInfo";
            foreach (KeyValuePair<byte, List<Command>> pair in m_commands)
            {
                foreach (Command command in pair.Value)
                {
                    text += " " + pair.Key + ":" + command;
                }
            }
            foreach (Command command in m_bossCommands)
            {
                text += " boss:" + command;
            }
            return text + "]";
        }
    }
}
