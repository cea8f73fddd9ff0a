/*
 * Collects one turn's record as nested dictionaries and lists. PushCondition opens an action: it
 * appends a command with empty main and sub sections and makes main the current section.
 * ChangeToSub moves recording to sub, and PopCondition ends the action. Damage, guard and shield
 * records go into the section of the action on top of the stack, so an action pushed inside
 * another is recorded on its own, and the outer one resumes after the pop. Guard pairs, DoT/HoT
 * entries and shield ends are kept per turn, outside any action.
 */
using System.Collections;
using System.Collections.Generic;

namespace Damage
{
    /// <summary>
    /// 1ターン分のダメージ計算結果を記録する。ToH()の形はLANRIVEX.Task.DamageInfoが読む
    /// </summary>
    /// <remarks>
    /// ToH(): { "commands": [ { "type", "caster", "skill", "effect1", "effect2", "lane", "group",
    ///   "main": section, "sub": section } ], "guards": [ [guardian, guarded] ], "dot_hot": [ dothot ] }
    /// section: { "targets": [ { "target", "damages": [ damage ] } ],
    ///   "guards": [ { "guard", "support", "success", "guard_damages": [ damage ], "support_damages": [ damage ] } ],
    ///   "shields": [ { "effect", "holder", "target", "damage", "body", "heal", "maxhp", "result", "turn" } ] }
    /// damage: { "effect", "damage", "body", "turn", "options": [ [n, n] ] }
    /// dothot: { "target", "effect", "damage", "body", "player" }, shield_ends: [ { "scene", "npc", "effect" } ]
    /// </remarks>
    public class DamageInfo
    {
        /// <summary>
        /// Only stored and exposed through the property; no record method reads it.
        /// </summary>
        private RelapseResistance relapseResistance;
        /// <summary>
        /// One command per PushCondition, in push order, including the action Section opens
        /// automatically.
        /// </summary>
        private List<object> commands = new List<object>();
        private List<object> guards = new List<object>();
        private List<object> dotAndHot = new List<object>();
        private List<object> shieldEnds = new List<object>();
        /// <summary>
        /// The top entry is the action being recorded.
        /// </summary>
        private Stack<Condition> conditions = new Stack<Condition>();

        /// <summary>
        /// 実行中のアクション
        /// </summary>
        class Condition
        {
            /// <summary>
            /// Action type, read by IsBossCounter and by AddShieldEnd for the scene.
            /// </summary>
            public int type;
            public byte casterId;
            public Dictionary<string, object> command;
            /// <summary>
            /// Either the command's main or its sub dictionary; records are written here.
            /// </summary>
            public Dictionary<string, object> section;
        }

        public DamageInfo(RelapseResistance relapseResistance)
        {
            this.relapseResistance = relapseResistance;
        }

        public RelapseResistance RelapseResistance { get { return relapseResistance; } }

        /// <summary>
        /// アクションの開始 (以降の記録はこのアクションのメイン効果に入る)
        /// </summary>
        public void PushCondition(int type, byte casterId, ushort skillId, byte effectType1, byte effectType2, int lane, byte group)
        {
            // The command is appended to the turn before any record arrives, so it appears in ToH
            // even if nothing is recorded for it. With nesting, an inner action follows its outer
            // one in the list.
            Dictionary<string, object> command = new Dictionary<string, object>();
            command["type"] = type;
            command["caster"] = casterId;
            command["skill"] = skillId;
            command["effect1"] = effectType1;
            command["effect2"] = effectType2;
            command["lane"] = lane;
            command["group"] = group;
            command["main"] = NewSection();
            command["sub"] = NewSection();
            commands.Add(command);

            Condition condition = new Condition();
            condition.type = type;
            condition.casterId = casterId;
            condition.command = command;
            // Records go into main until ChangeToSub.
            condition.section = (Dictionary<string, object>)command["main"];
            conditions.Push(condition);
        }

        public void PopCondition()
        {
            // Every push needs one pop; Stack.Pop throws InvalidOperationException when the stack
            // is empty.
            conditions.Pop();
        }

        /// <summary>
        /// 以降の記録をサブ効果に入れる
        /// </summary>
        public void ChangeToSub()
        {
            // Peek throws when no action is open. Only the top action switches, and what main
            // already holds stays there.
            Condition condition = conditions.Peek();
            condition.section = (Dictionary<string, object>)condition.command["sub"];
        }

        /// <summary>
        /// ボスの反撃中ならtrue
        /// </summary>
        public bool IsBossCounter()
        {
            // Only the innermost action is checked; outside any action this is false.
            return conditions.Count > 0 && conditions.Peek().type == Consts.GROUP_BOSS_COUNTER;
        }

        public void AddDamage(byte targetId, uint damage, byte effectType, uint bodyDamage = 0, byte actionCount = 0, IList<uint[]> options = null)
        {
            // Repeated damage to the same target within a section is appended to that target's
            // single entry, in call order.
            TargetDamages(targetId).Add(NewDamage(effectType, damage, bodyDamage, actionCount, options));
        }

        /// <summary>
        /// かばう者(guard)とかばわれる者(support)のダメージ
        /// </summary>
        public void AddGuard(byte guardId, uint guardDamage, byte guardEffectType, byte guardActionCount, IList<uint[]> guardOptions,
                             byte supportId, uint supportDamage = 0, byte supportEffectType = 0, byte supportActionCount = 0, IList<uint[]> supportOptions = null)
        {
            // Each call adds one entry to both lists, so the i-th guard damage and the i-th
            // support damage belong to the same hit. Support damage defaults to a zero entry.
            Dictionary<string, object> guard = FindGuard(guardId, supportId);
            ((List<object>)guard["guard_damages"]).Add(NewDamage(guardEffectType, guardDamage, 0, guardActionCount, guardOptions));
            ((List<object>)guard["support_damages"]).Add(NewDamage(supportEffectType, supportDamage, 0, supportActionCount, supportOptions));
        }

        /// <summary>
        /// ガードが攻撃を防ぎきったかどうか
        /// </summary>
        public void SetGuardSuccess(byte guardId, byte supportId, bool success)
        {
            // Creates the pair's entry if none exists yet, so this may be called before AddGuard.
            FindGuard(guardId, supportId)["success"] = success;
        }

        /// <summary>
        /// かばう者とかばわれる者の組
        /// </summary>
        public void RegisterGuard(byte guardian, byte guarded)
        {
            // Kept per turn rather than per section, and duplicates are not removed.
            guards.Add(new List<object> { guardian, guarded });
        }

        /// <summary>
        /// 反撃シールド: holderが攻撃者に与えたダメージ
        /// </summary>
        public void AddShieldCounter(byte holderId, uint damage, uint bodyDamage)
        {
            // The shield's target is the caster of the current action, that is the attacker; it is
            // 0 outside any action.
            Dictionary<string, object> shield = NewShield(Consts.EFFECT_TYPE_SHIELD_COUNTER, holderId, CurrentCaster());
            shield["damage"] = damage;
            shield["body"] = bodyDamage;
            shield["result"] = Consts.EFFECT_TYPE_DIRECT_DAMAGE;
        }

        /// <summary>
        /// スタンシールド: holderが攻撃者にかけたスタン (resultは効果、抵抗、効果なし)
        /// </summary>
        public void AddShieldStun(byte holderId, byte resultEffectType, byte turn)
        {
            // Same holder and target rule as the counter shield; only result and turn are set.
            Dictionary<string, object> shield = NewShield(Consts.EFFECT_TYPE_SHIELD_STUN, holderId, CurrentCaster());
            shield["result"] = resultEffectType;
            shield["turn"] = turn;
        }

        /// <summary>
        /// 回復シールド: targetの回復
        /// </summary>
        public void AddShieldHeal(byte targetId, uint healed, byte casterId)
        {
            // Here the healed unit goes into "holder" and the caster into "target".
            Dictionary<string, object> shield = NewShield(Consts.EFFECT_TYPE_SHIELD_HEAL, targetId, casterId);
            shield["heal"] = healed;
        }

        /// <summary>
        /// 蘇生シールド: targetの蘇生
        /// </summary>
        public void AddShieldRebirth(byte holderId, byte targetId, uint healed, uint maxHp, byte casterId)
        {
            // The unit holding the shield is "holder" and the revived unit is "target"; this is
            // the only record that adds a "caster" key.
            Dictionary<string, object> shield = NewShield(Consts.EFFECT_TYPE_SHIELD_REBIRTH, holderId, targetId);
            shield["heal"] = healed;
            shield["maxhp"] = maxHp;
            shield["caster"] = casterId;
        }

        /// <summary>
        /// ターン終了時の持続ダメージ・持続回復
        /// </summary>
        public void AddDotAndHot(byte targetId, byte effectType, uint value, uint bodyDamage, bool isPlayer)
        {
            // Added to the turn-level list, so it needs no open action.
            Dictionary<string, object> info = new Dictionary<string, object>();
            info["target"] = targetId;
            info["effect"] = effectType;
            info["damage"] = value;
            info["body"] = bodyDamage;
            info["player"] = isPlayer;
            dotAndHot.Add(info);
        }

        /// <summary>
        /// シールドが尽きた。場面はプレイヤーの攻撃なら持ち主、敵の攻撃ならアクションの種別
        /// </summary>
        public void AddShieldEnd(byte holderId, byte effectType)
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            // Caster ids up to LOCAL_NPC_ID_PLAYER_MAX take the holder id. Outside any action the
            // caster is 0, so the holder id is used there too. Otherwise the action type is cast
            // to byte, which keeps its low 8 bits.
            info["scene"] = CurrentCaster() < Consts.LOCAL_NPC_ID_PLAYER_MAX + 1 ? holderId : (byte)(conditions.Count > 0 ? conditions.Peek().type : 0);
            info["npc"] = holderId;
            info["effect"] = effectType;
            shieldEnds.Add(info);
        }

        public Hashtable ToH()
        {
            // The lists are stored without copying, so records added after ToH also show up in the
            // returned table.
            Hashtable h = new Hashtable();
            h["commands"] = commands;
            h["guards"] = guards;
            h["dot_hot"] = dotAndHot;
            h["shield_ends"] = shieldEnds;
            return h;
        }

        public override string ToString()
        {
            return "[DamageInfo: commands=" + commands.Count + ", guards=" + guards.Count + ", dot_hot=" + dotAndHot.Count + "]";
        }

        private static Dictionary<string, object> NewSection()
        {
            // Every section gets all three lists up front, so each key exists even when nothing
            // was recorded.
            Dictionary<string, object> section = new Dictionary<string, object>();
            section["targets"] = new List<object>();
            section["guards"] = new List<object>();
            section["shields"] = new List<object>();
            return section;
        }

        private static Dictionary<string, object> NewDamage(byte effectType, uint damage, uint bodyDamage, byte actionCount, IList<uint[]> options)
        {
            Dictionary<string, object> d = new Dictionary<string, object>();
            d["effect"] = effectType;
            d["damage"] = damage;
            d["body"] = bodyDamage;
            d["turn"] = actionCount;
            List<object> list = new List<object>();
            if (options != null)
            {
                foreach (uint[] option in options)
                {
                    // Each option array becomes its own list of boxed uints. A null options
                    // argument leaves an empty list, so "options" is always present.
                    list.Add(new List<object>(System.Array.ConvertAll(option, v => (object)v)));
                }
            }
            d["options"] = list;
            return d;
        }

        private byte CurrentCaster()
        {
            // 0 stands for no open action.
            return conditions.Count > 0 ? conditions.Peek().casterId : (byte)0;
        }

        private Dictionary<string, object> Section()
        {
            // The pushed action is not popped here. Later records made outside any action join the
            // same command, and it stays at the bottom under any later pushes.
            if (conditions.Count == 0)
            {
                // アクション外の記録は種別0のアクションにまとめる
                PushCondition(0, 0, 0, 0, 0, 0, 0);
            }
            return conditions.Peek().section;
        }

        private List<object> TargetDamages(byte targetId)
        {
            // A linear search keeps targets in first-recorded order. The stored id is a boxed
            // byte, so the (byte) unbox matches it.
            List<object> targets = (List<object>)Section()["targets"];
            foreach (Dictionary<string, object> t in targets)
            {
                if ((byte)t["target"] == targetId)
                {
                    return (List<object>)t["damages"];
                }
            }
            Dictionary<string, object> target = new Dictionary<string, object>();
            target["target"] = targetId;
            target["damages"] = new List<object>();
            targets.Add(target);
            return (List<object>)target["damages"];
        }

        private Dictionary<string, object> FindGuard(byte guardId, byte supportId)
        {
            List<object> list = (List<object>)Section()["guards"];
            foreach (Dictionary<string, object> g in list)
            {
                if ((byte)g["guard"] == guardId && (byte)g["support"] == supportId)
                {
                    return g;
                }
            }
            Dictionary<string, object> guard = new Dictionary<string, object>();
            guard["guard"] = guardId;
            guard["support"] = supportId;
            // A new pair counts as successful until SetGuardSuccess says otherwise.
            guard["success"] = true;
            guard["guard_damages"] = new List<object>();
            guard["support_damages"] = new List<object>();
            list.Add(guard);
            return guard;
        }

        private Dictionary<string, object> NewShield(byte effectType, byte holderId, byte targetId)
        {
            // Every key is filled with a zero, so each shield entry has the full key set whichever
            // Add method made it. Adding it goes through Section, so it may open the automatic
            // action.
            Dictionary<string, object> shield = new Dictionary<string, object>();
            shield["effect"] = effectType;
            shield["holder"] = holderId;
            shield["target"] = targetId;
            shield["damage"] = 0u;
            shield["body"] = 0u;
            shield["heal"] = 0u;
            shield["maxhp"] = 0u;
            shield["result"] = (byte)0;
            shield["turn"] = (byte)0;
            ((List<object>)Section()["shields"]).Add(shield);
            return shield;
        }
    }
}
