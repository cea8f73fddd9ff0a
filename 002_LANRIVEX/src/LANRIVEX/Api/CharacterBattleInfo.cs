/*
 * Describes a character as it enters a battle: a local NPC id, class code, attribute info from the
 * Damage namespace, an equipment list, an equipped items list and an avatar. EqualsValue compares
 * these in that order. It compares integers directly, nested objects through their own
 * EqualsValue, and lists with ordered SequenceEqual using the Equipment and Item comparers. A null
 * member equals only a null member. CharacterBattleInfoEqualityComparer wraps EqualsValue and
 * hashes on LocalNpcId, so it can key dictionaries or drive Distinct.
 */
using System;
using System.Collections.Generic;
using AttributeInfo = Damage.AttributeInfo;
using System.Linq;

namespace LANRIVEX.Api
{
    [Serializable()]
    public class CharacterBattleInfo
    {
        [Belterio.Serialization.SerializeInfo("local_npc_id")]
        public int LocalNpcId { get; set; }

        [Belterio.Serialization.SerializeInfo("class_code")]
        public int ClassCode { get; set; }

        [Belterio.Serialization.SerializeInfo("attribute_info")]
        public AttributeInfo AttributeInfo { get; set; }

        [Belterio.Serialization.SerializeInfo("equipment")]
        public List<Equipment> Equipment { get; set; }

        [Belterio.Serialization.SerializeInfo("equipped_items")]
        public List<Item> EquippedItems { get; set; }

        [Belterio.Serialization.SerializeInfo("avatar")]
        public Avatar Avatar { get; set; }

        /// <summary>
        /// Requires a non-null argument. Returns false at the first mismatch, so when the ids
        /// differ no nested object or list is visited.
        /// </summary>
        public bool EqualsValue( CharacterBattleInfo characterBattleInfo )
        {
            if ( LocalNpcId != characterBattleInfo.LocalNpcId )
            {
                return false;
            }
            if ( ClassCode != characterBattleInfo.ClassCode )
            {
                return false;
            }
            // The three-way null check guards the call below, which would fail on a null receiver
            // or when reading members of a null argument.
            if ( this.AttributeInfo == null )
            {
                if ( characterBattleInfo.AttributeInfo != null )
                {
                    return false;
                }
            }
            else
            {
                if ( characterBattleInfo.AttributeInfo == null )
                {
                    return false;
                }
                if ( this.AttributeInfo.EqualsValue( characterBattleInfo.AttributeInfo ) == false )
                {
                    return false;
                }
            }
            if ( this.Equipment == null )
            {
                if ( characterBattleInfo.Equipment != null )
                {
                    return false;
                }
            }
            else
            {
                if ( characterBattleInfo.Equipment == null )
                {
                    return false;
                }
                // Equal means the same length and pairwise equal entries in order. Two loadouts
                // holding the same pieces in a different order are unequal.
                if ( this.Equipment.SequenceEqual( characterBattleInfo.Equipment, new Equipment.EquipmentEqualityComparer() ) == false )
                {
                    return false;
                }
            }
            if ( EquippedItems == null )
            {
                if ( characterBattleInfo.EquippedItems != null )
                {
                    return false;
                }
            }
            else
            {
                if ( characterBattleInfo.EquippedItems == null )
                {
                    return false;
                }
                // Items go through Item.ItemEqualityComparer, so what counts as the same item is
                // decided there.
                if ( EquippedItems.SequenceEqual( characterBattleInfo.EquippedItems, new Item.ItemEqualityComparer() ) == false )
                {
                    return false;
                }
            }
            if ( this.Avatar == null )
            {
                if ( characterBattleInfo.Avatar != null )
                {
                    return false;
                }
            }
            else
            {
                if ( characterBattleInfo.Avatar == null )
                {
                    return false;
                }
                if ( this.Avatar.EqualsValue( characterBattleInfo.Avatar ) == false )
                {
                    return false;
                }
            }
            return true;
        }
        public class CharacterBattleInfoEqualityComparer : System.Collections.Generic.EqualityComparer<CharacterBattleInfo>
        {
            /// <summary>
            /// Both arguments must be non-null.
            /// </summary>
            public override bool Equals( CharacterBattleInfo v1, CharacterBattleInfo v2 )
            {
                return v1.EqualsValue( v2 );
            }
            /// <summary>
            /// The hash comes from the local NPC id, one of the compared fields.
            /// </summary>
            public override int GetHashCode( CharacterBattleInfo characterBattleInfo )
            {
                // Only LocalNpcId feeds the hash, so changing attribute info, gear or avatar
                // leaves the hash unchanged. Equal objects still hash alike because they share the
                // id.
                return characterBattleInfo.LocalNpcId;
            }
        }
    }
}
