/*
 * Represents a character record, bound to wire names through SerializeInfo: id, name, class code,
 * equipment and costume lists, a head-equipment visibility flag and an avatar. EqualsValue
 * compares scalars directly, lists element by element in order, and the avatar through its own
 * EqualsValue. A null member on only one side counts as a mismatch. The nested comparer delegates
 * to EqualsValue and hashes on the id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANRIVEX.Api
{
    [Serializable()]
    public class Character
    {
        [Belterio.Serialization.SerializeInfo("id")]
        public int Id { get; set; }

        [Belterio.Serialization.SerializeInfo("name")]
        public string Name { get; set; }

        [Belterio.Serialization.SerializeInfo("class_code")]
        public int ClassCode { get; set; }

        [Belterio.Serialization.SerializeInfo("equipment")]
        public List<Equipment> Equipment { get; set; }

        [Belterio.Serialization.SerializeInfo("costume_equipment")]
        public List<CostumeEquipment> CostumeEquipment { get; set; }

        [Belterio.Serialization.SerializeInfo("visible_head_equipment")]
        public bool VisibleHeadEquipment { get; set; }

        [Belterio.Serialization.SerializeInfo("avatar")]
        public Avatar Avatar { get; set; }

        /// <summary>
        /// The argument must be non-null. Checks run in field order and return false on the first
        /// difference, so the id, name and class code are tested before any list is walked.
        /// </summary>
        public bool EqualsValue( Character character )
        {
            if ( Id != character.Id )
            {
                return false;
            }
            if ( Name != character.Name )
            {
                return false;
            }
            if ( ClassCode != character.ClassCode )
            {
                return false;
            }
            // Both-null passes and one-null fails. Only two non-null lists reach SequenceEqual,
            // which would throw on null.
            if ( this.Equipment == null )
            {
                if ( character.Equipment != null )
                {
                    return false;
                }
            }
            else
            {
                if ( character.Equipment == null )
                {
                    return false;
                }
                // Order matters: the same pieces listed in a different order make the characters
                // unequal.
                if ( this.Equipment.SequenceEqual( character.Equipment, new Equipment.EquipmentEqualityComparer() ) == false )
                {
                    return false;
                }
            }
            if ( this.CostumeEquipment == null )
            {
                if ( character.CostumeEquipment != null )
                {
                    return false;
                }
            }
            else
            {
                if ( character.CostumeEquipment == null )
                {
                    return false;
                }
                if ( this.CostumeEquipment.SequenceEqual( character.CostumeEquipment, new CostumeEquipment.CostumeEquipmentEqualityComparer() ) == false )
                {
                    return false;
                }
            }
            if ( VisibleHeadEquipment != character.VisibleHeadEquipment )
            {
                return false;
            }
            // The nested EqualsValue is only reached with a non-null Avatar on both sides.
            if ( this.Avatar == null )
            {
                if ( character.Avatar != null )
                {
                    return false;
                }
            }
            else
            {
                if ( character.Avatar == null )
                {
                    return false;
                }
                if ( this.Avatar.EqualsValue( character.Avatar ) == false )
                {
                    return false;
                }
            }
            return true;
        }
        public class CharacterEqualityComparer : System.Collections.Generic.EqualityComparer<Character>
        {
            /// <summary>
            /// Neither argument may be null, since v1 is dereferenced and EqualsValue reads the
            /// other object's fields.
            /// </summary>
            public override bool Equals( Character v1, Character v2 )
            {
                return v1.EqualsValue( v2 );
            }
            /// <summary>
            /// The hash comes from the id, one of the compared fields.
            /// </summary>
            public override int GetHashCode( Character character )
            {
                // Two characters with equal ids but different names or gear hash alike yet compare
                // unequal. That is allowed, because equal characters always share the id.
                return character.Id;
            }
        }
    }
}
