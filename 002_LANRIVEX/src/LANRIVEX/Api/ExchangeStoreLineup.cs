/*
 * Carries one entry of the exchange store: what is given, what it costs, its purchase limit and
 * stock, and an optional ribbon, end time and resell time. The three optional keys are held as
 * nullable ints so that an absent key can be told apart from a sent value. Read-only wrappers fold
 * each of them to 0 for callers that need a plain int. OrderNumber and UpdatedAt come with every
 * entry.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// 交換所のラインナップひとつ
    /// </summary>
    [Serializable()]
    public class ExchangeStoreLineup
    {
        [SerializeInfo(key: "lineup_id", optional: false)]
        public int LineupId { get; set; }

        [SerializeInfo(key: "store_category", optional: false)]
        public int StoreCategory { get; set; }

        /// <summary>
        /// 交換で得るもの
        /// </summary>
        [SerializeInfo(key: "item", optional: false)]
        public MasterAbstractItem Item { get; set; }

        /// <summary>
        /// 交換に払うもの
        /// </summary>
        [SerializeInfo(key: "currency_item", optional: false)]
        public MasterAbstractItem CurrencyItem { get; set; }

        [SerializeInfo(key: "headline", optional: false)]
        public string Headline { get; set; }

        /// <summary>
        /// 回数制限の種類 (Constants.STORE_LIMIT_TYPE_*)
        /// </summary>
        [SerializeInfo(key: "limit_type", optional: false)]
        public int LimitType { get; set; }

        [SerializeInfo(key: "limit_count", optional: false)]
        public int LimitCount { get; set; }

        /// <summary>
        /// The count left under the limit; IsSoldOut arrives as its own key and is not derived here
        /// from this count.
        /// </summary>
        [SerializeInfo(key: "remaining_count", optional: false)]
        public int RemainingCount { get; set; }

        [SerializeInfo(key: "is_sold_out", optional: false)]
        public bool IsSoldOut { get; set; }

        /// <summary>
        /// リボン (Constants.STORE_RIBBON_*; absent for none)
        /// </summary>
        [SerializeInfo(key: "ribbon", optional: true)]
        public int? RibbonNullable { get; set; }

        /// <summary>
        /// EndAt reads an absent value as 0, so a caller that must tell a missing end time from a
        /// real one should read this nullable instead.
        /// </summary>
        [SerializeInfo(key: "end_at", optional: true)]
        public int? EndAtNullable { get; set; }

        [SerializeInfo(key: "resell_at", optional: true)]
        public int? ResellAtNullable { get; set; }

        /// <summary>
        /// Not serialized; an absent value reads as 0.
        /// </summary>
        public int Ribbon { get { return RibbonNullable ?? 0; } }

        public int EndAt { get { return EndAtNullable ?? 0; } }

        public int ResellAt { get { return ResellAtNullable ?? 0; } }

        [SerializeInfo(key: "order_number", optional: false)]
        public int OrderNumber { get; set; }

        [SerializeInfo(key: "updated_at", optional: false)]
        public int UpdatedAt { get; set; }
    } // ExchangeStoreLineup
} // NY.Api
