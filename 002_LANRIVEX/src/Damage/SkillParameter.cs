/*
 * Flattens one effect of a Skill's master data into a single set of fields, so effect code reads
 * Power or Accuracy without caring whether it runs the main or the sub effect. The skill-wide
 * fields are copied into both. Skill creates a new instance on every read of Skill1Parameter or
 * Skill2Parameter, so changes made to one instance are not seen on the next read. The helpers
 * classify the effect type, build the shield buff and list the debuff types that a removal effect
 * clears.
 */
namespace Damage
{
    /// <summary>
    /// 技の効果1つ分 (メインまたはサブ) のパラメータ
    /// </summary>
    public class SkillParameter
    {
        public byte EffectType;
        public ushort Power;
        public byte TargetType;
        public byte TargetSubType;
        public byte MaxHit;
        public byte Accuracy;
        public byte CriticalRatio;
        public ushort CriticalDamageRatio;
        public byte ActionCount;
        public byte AdditionalActionProbability;
        public byte StatusDamageType;
        public ushort StatusDamagePar;
        public ushort DamageRatio;
        public byte SkillFlag;

        // 技全体の値
        public byte Element;
        public byte Species;
        public byte MarkCategory;
        public byte Vector;
        public ushort VectorRatio;

        /// <summary>
        /// index 0 はメイン効果、1 はサブ効果
        /// </summary>
        public SkillParameter(Skill skill, int index)
        {
            MasterSkill m = skill.MasterSkill;
            // Any index other than 0 reads effect 2, so index 1 and index 5 give the same result.
            if (index == 0)
            {
                EffectType = (byte)m.EffectType1;
                Power = (ushort)m.Power1;
                TargetType = (byte)m.TargetType1;
                TargetSubType = (byte)m.TargetSubType1;
                MaxHit = (byte)m.MaxHit1;
                Accuracy = (byte)m.Accuracy1;
                CriticalRatio = (byte)m.CriticalRatio1;
                CriticalDamageRatio = (ushort)m.CriticalDamageRatio1;
                ActionCount = (byte)m.ActionCount1;
                AdditionalActionProbability = (byte)m.AdditionalActionProbability1;
                StatusDamageType = (byte)m.StatusDamageType1;
                StatusDamagePar = (ushort)m.StatusDamagePar1;
                DamageRatio = (ushort)m.DamageRatio1;
                SkillFlag = (byte)m.SkillFlag1;
            }
            else
            {
                EffectType = (byte)m.EffectType2;
                Power = (ushort)m.Power2;
                TargetType = (byte)m.TargetType2;
                TargetSubType = (byte)m.TargetSubType2;
                MaxHit = (byte)m.MaxHit2;
                Accuracy = (byte)m.Accuracy2;
                CriticalRatio = (byte)m.CriticalRatio2;
                CriticalDamageRatio = (ushort)m.CriticalDamageRatio2;
                ActionCount = (byte)m.ActionCount2;
                AdditionalActionProbability = (byte)m.AdditionalActionProbability2;
                StatusDamageType = (byte)m.StatusDamageType2;
                StatusDamagePar = (ushort)m.StatusDamagePar2;
                DamageRatio = (ushort)m.DamageRatio2;
                SkillFlag = (byte)m.SkillFlag2;
            }
            // These values are shared by both effects, so main and sub always agree on element,
            // species, weapon category and vector.
            Element = (byte)m.Element;
            Species = (byte)m.Species;
            MarkCategory = (byte)m.MarkCategory;
            Vector = (byte)m.Vector;
            VectorRatio = (ushort)m.VectorRatio;
        }

        public bool IsDirectDamage()
        {
            // The twin-sword type also counts as direct damage, so it takes the
            // accuracy-over-evasion hit formula in IsHit.
            return EffectType == Consts.EFFECT_TYPE_DIRECT_DAMAGE || EffectType == (byte)LANRIVEX.Tables.eEFFECTTYPE.TWIN_SWORD;
        }

        public bool IsSleep()
        {
            return EffectType == Consts.EFFECT_TYPE_SLEEP_ON;
        }

        public bool IsStun()
        {
            return EffectType == Consts.EFFECT_TYPE_STUN_ON;
        }

        /// <summary>
        /// スキルフラグの最下位ビットが立っていれば解除できない
        /// </summary>
        public bool IsCancelable()
        {
            // SkillFlag 0x03 has the low bit set and cannot be cancelled, while 0x02 can be, since
            // the higher bits are ignored here.
            return (SkillFlag & 0x01) == 0;
        }

        /// <summary>
        /// シールド・バフとして付与する内容 (効果量はArg1)
        /// </summary>
        public BuffAndDebuffParameter ShieldBuff
        {
            get
            {
                // Each read builds a new buff. ActionCount becomes the use count that
                // ShieldContinue counts down, and Arg1 carries the effect's power.
                BuffAndDebuffParameter buff = new BuffAndDebuffParameter();
                buff.EffectType = EffectType;
                buff.ActionCount = ActionCount;
                buff.Arg1 = Power;
                buff.Arg2 = 0;
                buff.Cancelable = IsCancelable();
                return buff;
            }
        }

        /// <summary>
        /// 解除系の技が対象とするデバフの種類
        /// </summary>
        public byte[] TargetEffectTypes()
        {
            // The arrays are built on each call, so a caller may change the result without
            // affecting later calls.
            byte[] dot = { Consts.EFFECT_TYPE_BLEED, Consts.EFFECT_TYPE_POISON };
            byte[] abnormal = { Consts.EFFECT_TYPE_TAUNT_ON, Consts.EFFECT_TYPE_CONVERSION, Consts.EFFECT_TYPE_SLEEP_ON, Consts.EFFECT_TYPE_STUN_ON };
            byte[] status = { Consts.EFFECT_TYPE_MAX_HP_DOWN, Consts.EFFECT_TYPE_ATK_DOWN, Consts.EFFECT_TYPE_DEF_DOWN, Consts.EFFECT_TYPE_ACCURACY_DOWN, Consts.EFFECT_TYPE_EVASION_DOWN, Consts.EFFECT_TYPE_CRITICAL_DOWN, Consts.EFFECT_TYPE_CRITICAL_DAMAGE_PROBABILITY_DOWN, Consts.EFFECT_TYPE_TECHNIQUE_DOWN, Consts.EFFECT_TYPE_BLOCK_HEAL, Consts.EFFECT_TYPE_WEAKNESS_DOWN };
            byte[] element = { Consts.EFFECT_TYPE_FIRE_DOWN, Consts.EFFECT_TYPE_WATER_DOWN, Consts.EFFECT_TYPE_TREE_DOWN, Consts.EFFECT_TYPE_LIGHT_DOWN, Consts.EFFECT_TYPE_DARK_DOWN };
            switch (EffectType)
            {
                case Consts.EFFECT_TYPE_DOT_OFF:
                    return dot;
                case Consts.EFFECT_TYPE_ABNORMAL_OFF:
                    return abnormal;
                case Consts.EFFECT_TYPE_STATUS_DEBUFF_OFF:
                    return status;
                case Consts.EFFECT_TYPE_ELEMENT_DEBUFF_OFF:
                    return element;
                case Consts.EFFECT_TYPE_ALL_DEBUFF_OFF:
                    // The combined list keeps the order dot, abnormal, status, element, giving 2 +
                    // 4 + 10 + 5 = 21 codes.
                    byte[] all = new byte[dot.Length + abnormal.Length + status.Length + element.Length];
                    dot.CopyTo(all, 0);
                    abnormal.CopyTo(all, dot.Length);
                    status.CopyTo(all, dot.Length + abnormal.Length);
                    element.CopyTo(all, dot.Length + abnormal.Length + status.Length);
                    return all;
            }
            // Other effect types get an empty array rather than null, so callers can loop over the
            // result without a null check.
            return new byte[0];
        }
    }
}
