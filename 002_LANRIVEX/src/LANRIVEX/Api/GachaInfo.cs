/*
 * Describes one way to draw from a gacha: what each draw consumes, whether only paid stones can
 * pay, the discount state and its logic, a purchase limit with its remaining count, the items that
 * can drop and the lotteries that weigh their rarity. Optional keys are held as nullable values,
 * and RemainingCount reads an absent count as 0.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// ガチャひとつ (1回引き・10連など) の情報
    /// </summary>
    [Serializable()]
    public class GachaInfo
    {
        [SerializeInfo(key: "id", optional: false)]
        public int Id { get; set; }

        /// <summary>
        /// 表示種別 (Constants.GACHA_VIEW_TYPE_*)
        /// </summary>
        [SerializeInfo(key: "view_type", optional: false)]
        public byte ViewType { get; set; }

        /// <summary>
        /// 消費アイテム
        /// </summary>
        [SerializeInfo(key: "consumption_item", optional: false)]
        public MasterAbstractItem ConsumptionItem { get; set; }

        /// <summary>
        /// 有償石のみで引けるか
        /// </summary>
        [SerializeInfo(key: "charged_only", optional: false)]
        public bool ChargedOnly { get; set; }

        /// <summary>
        /// 割引中か
        /// </summary>
        [SerializeInfo(key: "discount_state", optional: false)]
        public bool DiscountState { get; set; }

        /// <summary>
        /// Optional, so it can be null when the key is absent; nothing in this class ties its
        /// presence to DiscountState.
        /// </summary>
        [SerializeInfo(key: "gacha_discount_logic", optional: true)]
        public GachaDiscountLogic GachaDiscountLogic { get; set; }

        /// <summary>
        /// 回数制限の種類 (Constants.STORE_LIMIT_TYPE_*)
        /// </summary>
        [SerializeInfo(key: "limit_type", optional: false)]
        public int LimitType { get; set; }

        /// <summary>
        /// Unlike the remaining count, this has no plain int wrapper, so callers read the nullable
        /// directly.
        /// </summary>
        [SerializeInfo(key: "limit_count", optional: true)]
        public int? LimitCountNullable { get; set; }

        [SerializeInfo(key: "remaining_count", optional: true)]
        public int? RemainingCountNullable { get; set; }

        /// <summary>
        /// Not serialized; an absent count reads as 0.
        /// </summary>
        public int RemainingCount { get { return RemainingCountNullable ?? 0; } }

        /// <summary>
        /// 再販売の日時 (unix time)
        /// </summary>
        [SerializeInfo(key: "resell_at", optional: true)]
        public int? ResellAtNullable { get; set; }

        /// <summary>
        /// The items that can drop, each with its pickup order and an optional job code.
        /// </summary>
        [SerializeInfo(key: "gacha_items", optional: false)]
        public List<GachaItem> GachaItems { get; set; }

        [SerializeInfo(key: "lotteries", optional: false)]
        public List<GachaLottery> Lotteries { get; set; }
    } // GachaInfo
} // NY.Api
