/*
 * Pairs a Character with a Damage.AttributeInfo, imported under the alias AttributeInfo, as one
 * serializable record. EqualsValue requires both parts to match under their own EqualsValue, and a
 * null part equals only another null part. The nested comparer forwards to EqualsValue and hashes
 * on the character's id.
 */
using System;
using System.Collections.Generic;
using AttributeInfo = Damage.AttributeInfo;

namespace LANRIVEX.Api
{
    [Serializable()]
    public class CharacterAttributeInfo
    {
        [Belterio.Serialization.SerializeInfo("character")]
        public Character Character { get; set; }

        [Belterio.Serialization.SerializeInfo("attribute_info")]
        public AttributeInfo AttributeInfo { get; set; }

        /// <summary>
        /// The argument must be non-null. The character is checked before the attribute info, and a
        /// mismatch in either returns false.
        /// </summary>
        public bool EqualsValue( CharacterAttributeInfo characterAttributeInfo )
        {
            if ( this.Character == null )
            {
                if ( characterAttributeInfo.Character != null )
                {
                    return false;
                }
            }
            else
            {
                if ( characterAttributeInfo.Character == null )
                {
                    return false;
                }
                if ( this.Character.EqualsValue( characterAttributeInfo.Character ) == false )
                {
                    return false;
                }
            }
            if ( this.AttributeInfo == null )
            {
                if ( characterAttributeInfo.AttributeInfo != null )
                {
                    return false;
                }
            }
            else
            {
                if ( characterAttributeInfo.AttributeInfo == null )
                {
                    return false;
                }
                if ( this.AttributeInfo.EqualsValue( characterAttributeInfo.AttributeInfo ) == false )
                {
                    return false;
                }
            }
            return true;
        }
        public class CharacterAttributeInfoEqualityComparer : System.Collections.Generic.EqualityComparer<CharacterAttributeInfo>
        {
            /// <summary>
            /// Both arguments must be non-null.
            /// </summary>
            public override bool Equals( CharacterAttributeInfo v1, CharacterAttributeInfo v2 )
            {
                return v1.EqualsValue( v2 );
            }
            /// <summary>
            /// The hash comes from the character's id, one of the compared parts.
            /// </summary>
            public override int GetHashCode( CharacterAttributeInfo characterAttributeInfo )
            {
                // A missing character hashes to 0, so all records without a character share one
                // hash. AttributeInfo has no part in the hash.
                return characterAttributeInfo.Character == null ? 0 : characterAttributeInfo.Character.Id;
            }
        }
    }
}
