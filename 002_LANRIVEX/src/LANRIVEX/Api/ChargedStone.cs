/*
 * Records an amount together with a Store.StoreType value and treats two records as equal only
 * when both match. The nested comparer forwards to EqualsValue and hashes on the amount alone.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable()]
    public class ChargedStone
    {
        [Belterio.Serialization.SerializeInfo("store_type")]
        public Store.StoreType StoreType { get; set; }

        [Belterio.Serialization.SerializeInfo("amount")]
        public int Amount { get; set; }

        public bool EqualsValue( ChargedStone chargedStone )
        {
            // StoreType is compared with != before Amount, and the first difference returns false.
            if ( StoreType != chargedStone.StoreType )
            {
                return false;
            }
            if ( Amount != chargedStone.Amount )
            {
                return false;
            }
            return true;
        }
        public class ChargedStoneEqualityComparer : System.Collections.Generic.EqualityComparer<ChargedStone>
        {
            public override bool Equals( ChargedStone v1, ChargedStone v2 )
            {
                return v1.EqualsValue( v2 );
            }
            /// <summary>
            /// The hash comes from the amount, one of the compared fields.
            /// </summary>
            public override int GetHashCode( ChargedStone chargedStone )
            {
                // Records with the same amount but different store types hash alike and are told
                // apart by Equals.
                return chargedStone.Amount;
            }
        }
    }
}
