/*
 * Turns a double into a whole count, clamping non-positive input to 0.
 */
namespace LANRIVEX.Utils
{
    /// <summary>
    /// 数値計算
    /// </summary>
    public static class Math
    {
        /// <summary>切り捨てて符号なし整数にする (負の値は 0)</summary>
        public static uint Floor(double value)
        {
            // Example: 2.7 gives 2, and -1.5 and 0.0 give 0.
            if (value <= 0.0)
            {
                return 0;
            }
            return (uint)System.Math.Floor(value);
        }
    }
}
