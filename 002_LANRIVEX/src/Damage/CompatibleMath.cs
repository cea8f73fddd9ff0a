/*
 * Truncates doubles into the uint range and picks the larger or smaller of two bytes, uints or
 * doubles, each with a single comparison.
 */
using System;

namespace Damage
{
    /// <summary>
    /// サーバと同じ結果になる数値演算
    /// </summary>
    public static class CompatibleMath
    {
        /// <summary>
        /// 小数点以下切り捨て。負の値と NaN は 0、範囲を超える値は uint の最大値になる
        /// </summary>
        public static uint Truncate(double value)
        {
            // NaN fails every comparison, so it is tested explicitly here; for example -3.5 gives
            // 0 and 12.9 gives 12.
            if (double.IsNaN(value) || value <= 0.0)
            {
                return 0;
            }
            // This also catches positive infinity. A double outside the uint range gives an
            // unspecified value when cast in unchecked code; here 5e9 becomes 4294967295.
            if (value >= uint.MaxValue)
            {
                return uint.MaxValue;
            }
            return (uint)Math.Truncate(value);
        }

        public static byte Max(byte a, byte b)
        {
            return a > b ? a : b;
        }

        public static uint Max(uint a, uint b)
        {
            return a > b ? a : b;
        }

        /// <summary>
        /// With NaN both a &gt; b and a &lt; b are false, so the second argument comes back.
        /// Max(NaN, 1) is 1 but Max(1, NaN) is NaN, and ties also return b.
        /// </summary>
        public static double Max(double a, double b)
        {
            return a > b ? a : b;
        }

        public static byte Min(byte a, byte b)
        {
            return a < b ? a : b;
        }

        public static uint Min(uint a, uint b)
        {
            return a < b ? a : b;
        }

        public static double Min(double a, double b)
        {
            return a < b ? a : b;
        }
    }
}
