/*
 * Models the result of one turn action as a tree. A Command holds the caster, skill and lane plus
 * a main slot and a sub slot. Each slot lists per-target entries, and each entry carries damage
 * records with effect, damage, body damage, turn and removed buffs. The remaining classes hold
 * end-of-turn damage or healing over time and guard results, and the ToString overrides render the
 * tree compactly for logs.
 */
using System.Collections.Generic;
using LANRIVEX.Tables;
using LANRIVEX.Units;

namespace LANRIVEX.Task
{
    /// <summary>
    /// 1アクション分の結果 (誰がどの技をどのレーンに使い、メインとサブで誰に何が起きたか)
    /// </summary>
    public class Command
    {
        public byte m_casterid;
        public ushort m_skillid;
        public eLANETYPE m_lane;
        /// <summary>
        /// DamageInfo sets this only on the command it stores as the boss tier action.
        /// </summary>
        public bool m_tier;
        /// <summary>
        /// DamageInfo sets this when any damage record in either slot has the STUN_OR_SLEEP effect.
        /// </summary>
        public bool m_isStunOrSleep;

        /// <summary>
        /// [0]がメイン効果、[1]がサブ効果。情報がなくても空で入っている
        /// </summary>
        public List<CommandSkill> m_skill = new List<CommandSkill>() { new CommandSkill(), new CommandSkill() };

        /// <summary>
        /// 対象毎のダメージ回数
        /// </summary>
        public Dictionary<byte, int> AttackNum = new Dictionary<byte, int>();

        public override string ToString()
        {
            // Slots 0 and 1 are indexed directly, so m_skill must always keep both elements.
            return "[Command caster:" + m_casterid + " skill:" + m_skillid + " lane:" + m_lane + " main:" + m_skill[0] + " sub:" + m_skill[1] + "]";
        }
    }

    /// <summary>
    /// 効果1つ分の対象毎の結果
    /// </summary>
    public class CommandSkill
    {
        public List<CommandSkillInfo> m_skillinfos = new List<CommandSkillInfo>();

        public override string ToString()
        {
            // Per-target entries are joined with commas inside braces, for example
            // {3:[..],5:[..]}.
            return "{" + string.Join(",", m_skillinfos.ConvertAll(i => i.ToString()).ToArray()) + "}";
        }
    }

    /// <summary>
    /// 対象1体への結果
    /// </summary>
    public class CommandSkillInfo
    {
        public byte m_targetid;
        public List<CommandSkillDamageInfo> m_skilldamageinfos = new List<CommandSkillDamageInfo>();

        public override string ToString()
        {
            // Damage records follow the target ID with no separator, so target 3 with two records
            // renders as 3:[..][..].
            return m_targetid + ":" + string.Join("", m_skilldamageinfos.ConvertAll(i => i.ToString()).ToArray());
        }
    }

    /// <summary>
    /// ダメージ・回復・付与1件
    /// </summary>
    public class CommandSkillDamageInfo
    {
        public eEFFECTTYPE m_effecttype;
        public uint m_damage;
        /// <summary>
        /// DamageInfo fills m_damage from the "damage" key and m_bossdamage from the "body" key.
        /// </summary>
        public uint m_bossdamage;
        public byte m_turn;

        /// <summary>
        /// 解除されたバフ・デバフ
        /// </summary>
        public List<CommandSkillShieldInfo> m_shieldinfo = new List<CommandSkillShieldInfo>();

        public override string ToString()
        {
            return "[" + m_effecttype + "," + m_damage + "," + m_bossdamage + "," + m_turn + "]";
        }
    }

    /// <summary>
    /// 解除されたバフ・デバフ1件
    /// </summary>
    public class CommandSkillShieldInfo
    {
        public eEFFECTTYPE m_effecttype;
        public byte m_turn;

        public override string ToString()
        {
            return "[" + m_effecttype + "," + m_turn + "]";
        }
    }

    /// <summary>
    /// ターン終了時の持続ダメージ・持続回復1件
    /// </summary>
    public class DotDamageInfo
    {
        public eEFFECTTYPE m_effecttype;
        public uint m_damage;
        public uint m_bossdamage;
    }

    /// <summary>
    /// 攻撃1回分のガードの結果
    /// </summary>
    public class GuardSkillInfo
    {
        /// <summary>
        /// DamageInfo fills these with the attacking command's caster ID and skill ID.
        /// </summary>
        public ushort m_attackid;
        public ushort m_attackskillid;
        /// <summary>
        /// m_main and m_sub hold the guards read from the command's main and sub sections.
        /// </summary>
        public List<GuardDamageInfo> m_main = new List<GuardDamageInfo>();
        public List<GuardDamageInfo> m_sub = new List<GuardDamageInfo>();
    }

    /// <summary>
    /// かばう者(guard)とかばわれた者(support)の受けた結果
    /// </summary>
    public class GuardDamageInfo
    {
        public byte m_guardid;
        public byte m_supportid;
        /// <summary>
        /// Defaults to true, but DamageInfo stores false when the "success" key is missing.
        /// </summary>
        public bool m_success = true;
        public List<CommandSkillDamageInfo> m_guardDamage = new List<CommandSkillDamageInfo>();
        public List<CommandSkillDamageInfo> m_supportDamage = new List<CommandSkillDamageInfo>();
    }
}
