/*
 * Pairs a feature id with a viewed flag. EqualsValue requires both to match, and the nested
 * comparer folds the two into one hash.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable()]
    public class Feature
    {
        [Belterio.Serialization.SerializeInfo("id")]
        public int Id { get; set; }

        [Belterio.Serialization.SerializeInfo("viewed")]
        public bool Viewed { get; set; }

        /// <summary>
        /// The argument must be non-null, and the id is checked before the flag.
        /// </summary>
        public bool EqualsValue( Feature feature )
        {
            if ( Id != feature.Id )
            {
                return false;
            }
            if ( Viewed != feature.Viewed )
            {
                return false;
            }
            return true;
        }
        public class FeatureEqualityComparer : System.Collections.Generic.EqualityComparer<Feature>
        {
            public override bool Equals( Feature v1, Feature v2 )
            {
                return v1.EqualsValue( v2 );
            }
            /// <summary>
            /// The hash comes from the compared fields.
            /// </summary>
            public override int GetHashCode( Feature feature )
            {
                // Doubling the id leaves its low bit 0 so the flag can occupy it. Id 3 viewed
                // gives 6 ^ 1 = 7, and not viewed gives 6.
                return ( feature.Id * 2 ) ^ ( feature.Viewed ? 1 : 0 );
            }
        }
    }
}
