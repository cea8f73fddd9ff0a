/*
 * Holds static element matchups for ids 1 to 5, where 0 never counts as weak. Ids 1 to 3 form a
 * cycle, and 4 and 5 map to each other in Weak. IsWeak and IsStrong compare a source id against a
 * destination id using these tables.
 */
using System;

namespace Damage
{
    public class Element
    {
        public static bool IsWeak(byte src, byte dest)
        {
            // A 0 on either side returns false before Weak is called. A source of 9 with a
            // destination of 1 reaches Weak and throws.
            if (src == 0)
            {
                return false;
            }
            if (dest == 0)
            {
                return false;
            }
            return dest == Weak(src);
        }

        public static byte Weak(byte element)
        {
            // 1 maps to 3, 2 to 1 and 3 to 2, while 4 and 5 map to each other; any other id
            // throws.
            switch (element)
            {
                case 1:
                    return 3;
                case 2:
                    return 1;
                case 3:
                    return 2;
                case 4:
                    return 5;
                case 5:
                    return 4;
                default:
                    throw new Exception("invalid element " + element);
            }
        }

        /// <summary>
        /// deststがsrcに対して強い属性ならばtrue
        /// </summary>
        public static bool IsStrong(byte src, byte dest)
        {
            // Source 1 matches destination 2, 2 matches 3, 3 matches 1, and 4 and 5 match only
            // themselves. Unknown source ids return false instead of throwing.
            switch (src)
            {
                case 1:
                    return dest == 2;
                case 2:
                    return dest == 3;
                case 3:
                    return dest == 1;
                case 4:
                    return dest == 4;
                case 5:
                    return dest == 5;
                default:
                    return false;
            }
        }
    }
}
