/*
 * Carries a reward as two lists, plain Items and StackedItems, each serialized under its own key.
 * EqualsValue treats a pair of lists as equal when both are null, or when both hold equal elements
 * in the same order under the element type's nested comparer. BreakingRewardEqualityComparer
 * exposes that test with a hash taken from the item count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANRIVEX.Api
{
    [Serializable()]
    public class BreakingReward
    {
        [Belterio.Serialization.SerializeInfo("items")]
        public List<Item> Items { get; set; }

        [Belterio.Serialization.SerializeInfo("stacked_items")]
        public List<StackedItem> StackedItems { get; set; }

        public bool EqualsValue( BreakingReward breakingReward )
        {
            // The null checks come first because SequenceEqual throws ArgumentNullException on a
            // null sequence. Two nulls match and one null does not.
            if ( Items == null )
            {
                if ( breakingReward.Items != null )
                {
                    return false;
                }
            }
            else
            {
                if ( breakingReward.Items == null )
                {
                    return false;
                }
                // SequenceEqual requires equal length and pairwise equality in order, so [a, b]
                // and [b, a] are unequal. A new comparer is built on each call.
                if ( Items.SequenceEqual( breakingReward.Items, new Item.ItemEqualityComparer() ) == false )
                {
                    return false;
                }
            }
            if ( StackedItems == null )
            {
                if ( breakingReward.StackedItems != null )
                {
                    return false;
                }
            }
            else
            {
                if ( breakingReward.StackedItems == null )
                {
                    return false;
                }
                if ( StackedItems.SequenceEqual( breakingReward.StackedItems, new StackedItem.StackedItemEqualityComparer() ) == false )
                {
                    return false;
                }
            }
            return true;
        }
        public class BreakingRewardEqualityComparer : System.Collections.Generic.EqualityComparer<BreakingReward>
        {
            public override bool Equals( BreakingReward v1, BreakingReward v2 )
            {
                return v1.EqualsValue( v2 );
            }
            /// <summary>
            /// The hash comes from the item count, so equal rewards hash alike.
            /// </summary>
            public override int GetHashCode( BreakingReward breakingReward )
            {
                // A null Items list hashes to 0, the same as an empty list, and StackedItems has
                // no effect on the hash.
                return breakingReward.Items == null ? 0 : breakingReward.Items.Count;
            }
        }
    }
}
