/*
 * Holds the count of one stackable item by its master id. EqualsValue compares the id and the
 * count, and StackedItemEqualityComparer wraps it for hashed collections and LINQ.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// 重ねて持つアイテム(ゴールド、魔石、素材など)の所持数。
    /// </summary>
    [Serializable()]
    public class StackedItem
    {
        [SerializeInfo("master_stacked_item_id", false)]
        public int MasterStackedItemId { get; set; }

        [SerializeInfo("count", false)]
        public int Count { get; set; }

        /// <summary>
        /// The argument must not be null.
        /// </summary>
        public bool EqualsValue( StackedItem stackedItem )
        {
            return MasterStackedItemId == stackedItem.MasterStackedItemId && Count == stackedItem.Count;
        }

        public class StackedItemEqualityComparer : EqualityComparer<StackedItem>
        {
            public override bool Equals( StackedItem v1, StackedItem v2 )
            {
                return v1.EqualsValue( v2 );
            }

            public override int GetHashCode( StackedItem stackedItem )
            {
                // The master id itself serves as the hash, which agrees with EqualsValue because
                // equal items share an id; the same id with a different count only collides.
                return stackedItem.MasterStackedItemId;
            }
        }
    }
}
