/*
 * Maps a string key to an integer value for serialization. EqualsValue requires both to match, and
 * the nested comparer hashes on the key only.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable()]
    public class ConstantInteger
    {
        [Belterio.Serialization.SerializeInfo("key")]
        public string Key { get; set; }

        [Belterio.Serialization.SerializeInfo("value")]
        public int Value { get; set; }

        public bool EqualsValue( ConstantInteger constantInteger )
        {
            // The key is compared by content with string !=, and null equals only null.
            if ( Key != constantInteger.Key )
            {
                return false;
            }
            if ( Value != constantInteger.Value )
            {
                return false;
            }
            return true;
        }
        public class ConstantIntegerEqualityComparer : System.Collections.Generic.EqualityComparer<ConstantInteger>
        {
            public override bool Equals( ConstantInteger v1, ConstantInteger v2 )
            {
                return v1.EqualsValue( v2 );
            }
            /// <summary>
            /// The hash comes from the key.
            /// </summary>
            public override int GetHashCode( ConstantInteger constantInteger )
            {
                // A null key hashes to 0. Entries with the same key but different values share a
                // hash and are separated by Equals.
                return constantInteger.Key == null ? 0 : constantInteger.Key.GetHashCode();
            }
        }
    }
}
