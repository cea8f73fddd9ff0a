/*
 * Carries one bonus that comes with a product, given as a type string, a master id and a count,
 * with three flags that sort it by type.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// 商品のおまけ。DistributionTimes 日に分けて配られる。
    /// </summary>
    [Serializable()]
    public class BonusItem
    {
        [SerializeInfo("type", false)]
        public string Type { get; set; }

        [SerializeInfo("id", false)]
        public int Id { get; set; }

        [SerializeInfo("count", false)]
        public int Count { get; set; }

        [SerializeInfo("distribution_times", false)]
        public int DistributionTimes { get; set; }

        /// <summary>
        /// Each flag compares Type exactly with one Constants string; a Type that matches none of
        /// them, or a null Type, leaves all three false.
        /// </summary>
        public bool IsItem { get { return Type == Constants.ABSTRACT_ITEM_TYPE_ITEM; } }

        public bool IsStackedItem { get { return Type == Constants.ABSTRACT_ITEM_TYPE_STACKED_ITEM; } }

        public bool IsJewelItem { get { return Type == Constants.ABSTRACT_ITEM_TYPE_JEWEL; } }
    }
}
