/*
 * Identifies a costume piece by a region and a 64-bit item id. EqualsValue requires both to match,
 * and the nested comparer hashes on the item id.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable()]
    public class CostumeEquipment
    {
        [Belterio.Serialization.SerializeInfo("region")]
        public int Region { get; set; }

        /// <summary>
        /// UInt64 does not fit an int hash directly, so the comparer uses ulong's own GetHashCode.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("item_id")]
        public UInt64 ItemId { get; set; }

        public bool EqualsValue( CostumeEquipment costumeEquipment )
        {
            if ( Region != costumeEquipment.Region )
            {
                return false;
            }
            if ( ItemId != costumeEquipment.ItemId )
            {
                return false;
            }
            return true;
        }
        public class CostumeEquipmentEqualityComparer : System.Collections.Generic.EqualityComparer<CostumeEquipment>
        {
            public override bool Equals( CostumeEquipment v1, CostumeEquipment v2 )
            {
                return v1.EqualsValue( v2 );
            }
            /// <summary>
            /// The hash comes from the item id, one of the compared fields.
            /// </summary>
            public override int GetHashCode( CostumeEquipment costumeEquipment )
            {
                // Entries with the same item id in different regions hash alike and are separated
                // by Equals.
                return costumeEquipment.ItemId.GetHashCode();
            }
        }
    }
}
