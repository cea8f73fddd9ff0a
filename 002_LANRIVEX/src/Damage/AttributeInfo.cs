/*
 * Holds one unit's stats for damage calculation: base stats, five element values and a set of
 * resistances. SerializeInfo maps each field to a snake_case key in the serialized data.
 * EqualsValue compares the objects field by field. It does not override Equals, so collections and
 * == still compare references.
 */
using System;
using Belterio.Serialization;

namespace Damage
{
    /// <summary>
    /// ダメージ計算用のユニットの能力値 (APIのキャラクタの attribute_info も同じ形)
    /// </summary>
    [Serializable]
    public class AttributeInfo
    {
        /// <summary>
        /// The second SerializeInfo argument is true on every field in this class.
        /// </summary>
        [SerializeInfo("max_hp", true)]
        public uint MaxHp;
        [SerializeInfo("atk", true)]
        public uint Atk;
        [SerializeInfo("def", true)]
        public uint Def;
        /// <summary>
        /// From here on every field is ushort, so only max HP, attack and defence can hold values
        /// above 65535.
        /// </summary>
        [SerializeInfo("accuracy", true)]
        public ushort Accuracy;
        [SerializeInfo("evasion", true)]
        public ushort Evasion;
        [SerializeInfo("critical", true)]
        public ushort Critical;
        [SerializeInfo("critical_damage_probability", true)]
        public ushort CriticalDamageProbability;
        [SerializeInfo("technique", true)]
        public ushort Technique;

        // 属性値
        [SerializeInfo("fire", true)]
        public ushort Fire;
        [SerializeInfo("water", true)]
        public ushort Water;
        [SerializeInfo("tree", true)]
        public ushort Tree;
        [SerializeInfo("light", true)]
        public ushort Light;
        [SerializeInfo("dark", true)]
        public ushort Dark;

        // 耐性 (%)
        [SerializeInfo("bleed", true)]
        public ushort Bleed;
        [SerializeInfo("poison", true)]
        public ushort Poison;
        [SerializeInfo("taunt", true)]
        public ushort Taunt;
        [SerializeInfo("conversion", true)]
        public ushort Conversion;
        [SerializeInfo("sleep", true)]
        public ushort Sleep;
        [SerializeInfo("stun", true)]
        public ushort Stun;
        [SerializeInfo("vaporize", true)]
        public ushort Vaporize;
        [SerializeInfo("tiredness", true)]
        public ushort Tiredness;
        [SerializeInfo("tiredness_of_time", true)]
        public ushort TirednessOfTime;
        [SerializeInfo("status_down", true)]
        public ushort StatusDown;
        [SerializeInfo("element_down", true)]
        public ushort ElementDown;
        [SerializeInfo("block_heal", true)]
        public ushort BlockHeal;
        [SerializeInfo("lowering_weakness", true)]
        public ushort LoweringWeakness;
        [SerializeInfo("vector_tolerance", true)]
        public ushort VectorTolerance;

        /// <summary>
        /// 全部の値が同じならtrue (引数はnullでないこと)
        /// </summary>
        public bool EqualsValue(AttributeInfo other)
        {
            // A field added to the class must also be added to this chain. Otherwise two objects
            // that differ only in that field compare as equal. A null argument throws
            // NullReferenceException at the first field read.
            return MaxHp == other.MaxHp
                && Atk == other.Atk
                && Def == other.Def
                && Accuracy == other.Accuracy
                && Evasion == other.Evasion
                && Critical == other.Critical
                && CriticalDamageProbability == other.CriticalDamageProbability
                && Technique == other.Technique
                && Fire == other.Fire
                && Water == other.Water
                && Tree == other.Tree
                && Light == other.Light
                && Dark == other.Dark
                && Bleed == other.Bleed
                && Poison == other.Poison
                && Taunt == other.Taunt
                && Conversion == other.Conversion
                && Sleep == other.Sleep
                && Stun == other.Stun
                && Vaporize == other.Vaporize
                && Tiredness == other.Tiredness
                && TirednessOfTime == other.TirednessOfTime
                && StatusDown == other.StatusDown
                && ElementDown == other.ElementDown
                && BlockHeal == other.BlockHeal
                && LoweringWeakness == other.LoweringWeakness
                && VectorTolerance == other.VectorTolerance;
        }
    }
}
