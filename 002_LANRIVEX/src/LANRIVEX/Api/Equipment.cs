/*
 * Describes one equipped item by region, slot and a 64-bit item id. EqualsValue requires all three
 * to match. EquipmentEqualityComparer wraps that test and is the comparer that Character,
 * CharacterBattleInfo, CharacterEquipment and EquipmentSet pass to SequenceEqual.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable()]
    public class Equipment
    {
        [Belterio.Serialization.SerializeInfo("region")]
        public int Region { get; set; }

        [Belterio.Serialization.SerializeInfo("slot")]
        public int Slot { get; set; }

        [Belterio.Serialization.SerializeInfo("item_id")]
        public UInt64 ItemId { get; set; }

        /// <summary>
        /// Checks region, then slot, then item id, and any difference returns false. The argument
        /// must be non-null.
        /// </summary>
        public bool EqualsValue( Equipment equipment )
        {
            if ( Region != equipment.Region )
            {
                return false;
            }
            if ( Slot != equipment.Slot )
            {
                return false;
            }
            if ( ItemId != equipment.ItemId )
            {
                return false;
            }
            return true;
        }
        public class EquipmentEqualityComparer : System.Collections.Generic.EqualityComparer<Equipment>
        {
            public override bool Equals( Equipment v1, Equipment v2 )
            {
                return v1.EqualsValue( v2 );
            }
            /// <summary>
            /// The hash comes from the item id, one of the compared fields.
            /// </summary>
            public override int GetHashCode( Equipment equipment )
            {
                // Region and slot are left out, so the same item id in two slots hashes alike
                // while Equals tells them apart.
                return equipment.ItemId.GetHashCode();
            }
        }
    }
}
