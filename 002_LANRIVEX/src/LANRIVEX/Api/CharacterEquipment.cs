/*
 * Associates a character id with that character's list of Equipment as a serializable record.
 * EqualsValue requires the same id, then lists that are both null or that hold equal entries in
 * the same order under EquipmentEqualityComparer. The nested comparer forwards to EqualsValue and
 * hashes on the id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANRIVEX.Api
{
    [Serializable()]
    public class CharacterEquipment
    {
        [Belterio.Serialization.SerializeInfo("character_id")]
        public int CharacterId { get; set; }

        [Belterio.Serialization.SerializeInfo("equipment")]
        public List<Equipment> Equipment { get; set; }

        public bool EqualsValue( CharacterEquipment characterEquipment )
        {
            if ( CharacterId != characterEquipment.CharacterId )
            {
                return false;
            }
            // A null list and an empty list are not equal: this branch fails whenever the other
            // side is non-null, even if that list is empty.
            if ( this.Equipment == null )
            {
                if ( characterEquipment.Equipment != null )
                {
                    return false;
                }
            }
            else
            {
                if ( characterEquipment.Equipment == null )
                {
                    return false;
                }
                // Entries are matched by position, so reordering the same items makes the records
                // unequal.
                if ( this.Equipment.SequenceEqual( characterEquipment.Equipment, new Equipment.EquipmentEqualityComparer() ) == false )
                {
                    return false;
                }
            }
            return true;
        }
        public class CharacterEquipmentEqualityComparer : System.Collections.Generic.EqualityComparer<CharacterEquipment>
        {
            public override bool Equals( CharacterEquipment v1, CharacterEquipment v2 )
            {
                return v1.EqualsValue( v2 );
            }
            /// <summary>
            /// The hash comes from the character id, one of the compared fields.
            /// </summary>
            public override int GetHashCode( CharacterEquipment characterEquipment )
            {
                // Equal records share a CharacterId, so they always hash alike.
                return characterEquipment.CharacterId;
            }
        }
    }
}
