/*
 * Carries one skill's master values as plain fields. The fields ending in 1 feed SkillParameter
 * index 0 and those ending in 2 feed index 1, while Element, Species, MarkCategory, Vector and
 * VectorRatio are copied into both.
 */
namespace Damage
{
    /// <summary>
    /// ダメージ計算に渡すスキルのマスターデータ (a copy of LANRIVEX.Tables.Skill's values; effect 1 is
    /// the main effect, effect 2 the sub effect)
    /// </summary>
    public class MasterSkill
    {
        public byte Cost;
        public ushort GrowparamId;
        public byte Element;
        /// <summary>
        /// Species is kept as the species enum; SkillParameter casts it to a byte to compare it
        /// with a target's species.
        /// </summary>
        public LANRIVEX.Tables.eSPECIES Species;
        public byte SubEffectCondition;
        public byte MarkCategory;
        public byte Vector;
        public ushort VectorRatio;

        /// <summary>
        /// The effect type decides how the rest of its block is read, for example whether IsHit
        /// uses the direct-damage formula.
        /// </summary>
        public byte EffectType1;
        public ushort Power1;
        public byte TargetType1;
        public byte TargetSubType1;
        public byte MaxHit1;
        public byte Accuracy1;
        public byte CriticalRatio1;
        public ushort CriticalDamageRatio1;
        public byte ActionCount1;
        public byte AdditionalActionProbability1;
        public byte StatusDamageType1;
        public ushort StatusDamagePar1;
        public ushort DamageRatio1;
        public byte SkillFlag1;

        public byte EffectType2;
        public ushort Power2;
        public byte TargetType2;
        public byte TargetSubType2;
        public byte MaxHit2;
        public byte Accuracy2;
        public byte CriticalRatio2;
        public ushort CriticalDamageRatio2;
        public byte ActionCount2;
        public byte AdditionalActionProbability2;
        public byte StatusDamageType2;
        public ushort StatusDamagePar2;
        public ushort DamageRatio2;
        public byte SkillFlag2;
    }
}
