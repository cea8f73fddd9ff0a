/*
 * Serializable record of one granted or consumed item group, whose keys in the serialized data are
 * given by the SerializeInfo attributes, with EqualsValue comparing two records field by field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// 付与・消費されたアイテム。種類に応じて Items、StackedItem、Jewels のどれか一つが入る。
    /// </summary>
    [Serializable()]
    public class AbstractItem
    {
        [SerializeInfo("type", false)]
        public string Type { get; set; }

        [SerializeInfo("items", false)]
        public List<Item> Items { get; set; }

        [SerializeInfo("stacked_item", false)]
        public StackedItem StackedItem { get; set; }

        [SerializeInfo("jewels", false)]
        public List<Jewel> Jewels { get; set; }

        /// <summary>
        /// The argument must not be null. A null list or item equals only null.
        /// </summary>
        public bool EqualsValue( AbstractItem abstractItem )
        {
            // Checks run in field order and stop at the first difference. The string comparison is
            // ordinal and case-sensitive.
            if ( Type != abstractItem.Type )
            {
                return false;
            }
            // The null-mismatch check comes first because SequenceEqual throws when its second
            // sequence is null.
            if ( ( Items == null ) != ( abstractItem.Items == null ) )
            {
                return false;
            }
            // The lists match only with equal length and equal elements in the same order, as
            // judged by the item comparer.
            if ( Items != null && Items.SequenceEqual( abstractItem.Items, new Item.ItemEqualityComparer() ) == false )
            {
                return false;
            }
            if ( ( StackedItem == null ) != ( abstractItem.StackedItem == null ) )
            {
                return false;
            }
            // StackedItem is compared through its own EqualsValue, not by reference.
            if ( StackedItem != null && StackedItem.EqualsValue( abstractItem.StackedItem ) == false )
            {
                return false;
            }
            if ( ( Jewels == null ) != ( abstractItem.Jewels == null ) )
            {
                return false;
            }
            if ( Jewels != null && Jewels.SequenceEqual( abstractItem.Jewels, new Jewel.JewelEqualityComparer() ) == false )
            {
                return false;
            }
            return true;
        }
    }
}
