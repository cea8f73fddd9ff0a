/*
 * Maps a string key to a string value. EqualsValue matches both by content, and the nested
 * comparer forwards to it with a hash taken from the key alone.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable()]
    public class ConstantString
    {
        [Belterio.Serialization.SerializeInfo("key")]
        public string Key { get; set; }

        [Belterio.Serialization.SerializeInfo("value")]
        public string Value { get; set; }

        public bool EqualsValue( ConstantString constantString )
        {
            if ( Key != constantString.Key )
            {
                return false;
            }
            // Both strings go through !=, so two null values are equal and a null value differs
            // from any non-null one.
            if ( Value != constantString.Value )
            {
                return false;
            }
            return true;
        }
        public class ConstantStringEqualityComparer : System.Collections.Generic.EqualityComparer<ConstantString>
        {
            public override bool Equals( ConstantString v1, ConstantString v2 )
            {
                return v1.EqualsValue( v2 );
            }
            /// <summary>
            /// The hash comes from the key.
            /// </summary>
            public override int GetHashCode( ConstantString constantString )
            {
                // Null keys hash to 0. Leaving the value out of the hash still keeps equal entries
                // hashing alike.
                return constantString.Key == null ? 0 : constantString.Key.GetHashCode();
            }
        }
    }
}
