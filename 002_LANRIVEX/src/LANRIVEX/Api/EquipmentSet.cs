/*
 * Stores a named equipment set for a character, identified by character id and group number, along
 * with its list of Equipment. EqualsValue compares id, group and name, then walks the list in
 * order through EquipmentEqualityComparer. The nested comparer forwards to EqualsValue and hashes
 * on the id and group.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANRIVEX.Api
{
    [Serializable()]
    public class EquipmentSet
    {
        [Belterio.Serialization.SerializeInfo("character_id")]
        public int CharacterId { get; set; }

        [Belterio.Serialization.SerializeInfo("group_number")]
        public int GroupNumber { get; set; }

        [Belterio.Serialization.SerializeInfo("name")]
        public string Name { get; set; }

        [Belterio.Serialization.SerializeInfo("equipment")]
        public List<Equipment> Equipment { get; set; }

        public bool EqualsValue( EquipmentSet equipmentSet )
        {
            if ( CharacterId != equipmentSet.CharacterId )
            {
                return false;
            }
            if ( GroupNumber != equipmentSet.GroupNumber )
            {
                return false;
            }
            // Name is compared by content with !=, so a renamed set with identical gear is
            // unequal.
            if ( Name != equipmentSet.Name )
            {
                return false;
            }
            // A null list matches only another null list, so a null list and an empty list differ.
            if ( this.Equipment == null )
            {
                if ( equipmentSet.Equipment != null )
                {
                    return false;
                }
            }
            else
            {
                if ( equipmentSet.Equipment == null )
                {
                    return false;
                }
                if ( this.Equipment.SequenceEqual( equipmentSet.Equipment, new Equipment.EquipmentEqualityComparer() ) == false )
                {
                    return false;
                }
            }
            return true;
        }
        public class EquipmentSetEqualityComparer : System.Collections.Generic.EqualityComparer<EquipmentSet>
        {
            public override bool Equals( EquipmentSet v1, EquipmentSet v2 )
            {
                return v1.EqualsValue( v2 );
            }
            /// <summary>
            /// The hash comes from the character id and group number, two of the compared fields.
            /// </summary>
            public override int GetHashCode( EquipmentSet equipmentSet )
            {
                // For example, character 5, group 2 gives 5*31+2 = 157, and character 4, group 33
                // also gives 157. Such sets share a hash and Equals separates them.
                return equipmentSet.CharacterId * 31 + equipmentSet.GroupNumber;
            }
        }
    }
}
