/*
 * Associates a character id with that character's list of CostumeEquipment entries for
 * serialization. EqualsValue matches the id first and then the lists. The lists are equal when
 * both are null, or when they have the same length and pairwise equal entries in the same order
 * under CostumeEquipmentEqualityComparer. The nested comparer wraps this test and hashes on the
 * id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANRIVEX.Api
{
    [Serializable()]
    public class CharacterCostumeEquipment
    {
        [Belterio.Serialization.SerializeInfo("character_id")]
        public int CharacterId { get; set; }

        [Belterio.Serialization.SerializeInfo("costume_equipment")]
        public List<CostumeEquipment> CostumeEquipment { get; set; }

        public bool EqualsValue( CharacterCostumeEquipment characterCostumeEquipment )
        {
            if ( CharacterId != characterCostumeEquipment.CharacterId )
            {
                return false;
            }
            // SequenceEqual throws on a null source or second sequence, so null lists are sorted
            // out here: two nulls match and one null does not.
            if ( this.CostumeEquipment == null )
            {
                if ( characterCostumeEquipment.CostumeEquipment != null )
                {
                    return false;
                }
            }
            else
            {
                if ( characterCostumeEquipment.CostumeEquipment == null )
                {
                    return false;
                }
                if ( this.CostumeEquipment.SequenceEqual( characterCostumeEquipment.CostumeEquipment, new CostumeEquipment.CostumeEquipmentEqualityComparer() ) == false )
                {
                    return false;
                }
            }
            return true;
        }
        public class CharacterCostumeEquipmentEqualityComparer : System.Collections.Generic.EqualityComparer<CharacterCostumeEquipment>
        {
            /// <summary>
            /// v1 and v2 must both be non-null.
            /// </summary>
            public override bool Equals( CharacterCostumeEquipment v1, CharacterCostumeEquipment v2 )
            {
                return v1.EqualsValue( v2 );
            }
            /// <summary>
            /// The hash comes from the character id, one of the compared fields.
            /// </summary>
            public override int GetHashCode( CharacterCostumeEquipment characterCostumeEquipment )
            {
                // Every record for the same character shares one hash, so a hashed collection
                // tells them apart only through EqualsValue.
                return characterCostumeEquipment.CharacterId;
            }
        }
    }
}
