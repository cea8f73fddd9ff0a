namespace Damage
{
    /// <summary>
    /// ダメージ計算用のユニットの能力値
    /// </summary>
    public class AttributeInfo
    {
        public uint MaxHp;
        public uint Atk;
        public uint Def;
        public ushort Accuracy;
        public ushort Evasion;
        public ushort Critical;
        public ushort CriticalDamageProbability;
        public ushort Technique;

        // 属性値
        public ushort Fire;
        public ushort Water;
        public ushort Tree;
        public ushort Light;
        public ushort Dark;

        // 耐性 (%)
        public ushort Bleed;
        public ushort Poison;
        public ushort Taunt;
        public ushort Conversion;
        public ushort Sleep;
        public ushort Stun;
        public ushort Vaporize;
        public ushort Tiredness;
        public ushort TirednessOfTime;
        public ushort StatusDown;
        public ushort ElementDown;
        public ushort BlockHeal;
        public ushort LoweringWeakness;
        public ushort VectorTolerance;
    }
}
