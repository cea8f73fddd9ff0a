/*
 * Two values feed the resistance roll in EffectBase.IsRegist. RelapseResistance is one base
 * percentage added for every target, and RelapseResistanceManager keeps a per-unit value for each
 * effect type. Add raises a type's value and TurnEnd lowers all of them, each clamped to the
 * manager's minimum and maximum.
 */
using System.Collections.Generic;

namespace Damage
{
    /// <summary>
    /// 再発率(リレープス耐性)の基礎値。全ユニットの耐性に加算される
    /// </summary>
    public class RelapseResistance
    {
        public byte Value;

        public RelapseResistance(byte value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// ユニット毎の再発率(リレープス耐性)。状態異常がかかる度に上がり、ターン毎に下がる
    /// </summary>
    public class RelapseResistanceManager
    {
        private Dictionary<byte, byte> resistances = new Dictionary<byte, byte>();

        /// <summary>
        /// 状態異常がかかった
        /// </summary>
        public void Add(byte effectType)
        {
            // The sum is computed as an int and clamped to the maximum before it is narrowed to a
            // byte.
            int value = Get(effectType) + Consts.RELAPSE_RESISTANCE_INCREMENT_PER_TURN;
            resistances[effectType] = (byte)System.Math.Min(value, Consts.RELAPSE_RESISTANCE_MAX);
        }

        /// <summary>
        /// 現在の再発率(%)
        /// </summary>
        public byte Get(byte effectType)
        {
            byte value;
            if (resistances.TryGetValue(effectType, out value))
            {
                return value;
            }
            return Consts.RELAPSE_RESISTANCE_MIN;
        }

        /// <summary>
        /// ターン終了時の減少
        /// </summary>
        public void TurnEnd()
        {
            // Entries are kept at the floor rather than removed. A copy of the keys is iterated so
            // that values can be written during the loop.
            foreach (byte effectType in new List<byte>(resistances.Keys))
            {
                int value = resistances[effectType] - Consts.RELAPSE_RESISTANCE_DECREMENT_PER_TURN;
                resistances[effectType] = (byte)System.Math.Max(value, Consts.RELAPSE_RESISTANCE_MIN);
            }
        }
    }
}
