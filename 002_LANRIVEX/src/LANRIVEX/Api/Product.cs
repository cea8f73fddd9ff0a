/*
 * Describes one product of the paid store as the server lists it: code and version, texts, price,
 * paid and free stone amounts, bonus items, limits, times and art codes. Nullable keys have
 * read-only wrappers that fold an absent value to 0 or an empty string, and EndAt and ResellAt
 * also cast the result to uint. IsValidInStore checks the product code against the platform
 * store's product list. FailureType names the outcomes of validation.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// 課金ストアの商品（product/list）
    /// </summary>
    [Serializable()]
    public class Product
    {
        [SerializeInfo(key: "product_code", optional: false)]
        public string ProductCode { get; set; }

        [SerializeInfo(key: "product_version", optional: false)]
        public int ProductVersion { get; set; }

        [SerializeInfo(key: "name", optional: false)]
        public string Name { get; set; }

        [SerializeInfo(key: "headline", optional: false)]
        public string Headline { get; set; }

        [SerializeInfo(key: "description", optional: false)]
        public string Description { get; set; }

        [SerializeInfo(key: "store_category", optional: false)]
        public int StoreCategory { get; set; }

        /// <summary>
        /// 価格
        /// </summary>
        [SerializeInfo(key: "price", optional: false)]
        public int Price { get; set; }

        /// <summary>
        /// 有償石の数
        /// </summary>
        [SerializeInfo(key: "charged", optional: false)]
        public int Charged { get; set; }

        /// <summary>
        /// 無償石の数
        /// </summary>
        [SerializeInfo(key: "free", optional: false)]
        public int Free { get; set; }

        [SerializeInfo(key: "bonus_items", optional: false)]
        public List<BonusItem> BonusItems { get; set; }

        [SerializeInfo(key: "ribbon", optional: false)]
        public int? RibbonNullable { get; set; }

        public int Ribbon {
            get { return RibbonNullable ?? 0; }
        }

        [SerializeInfo(key: "limit_type", optional: false)]
        public int LimitType { get; set; }

        [SerializeInfo(key: "limit_count", optional: false)]
        public int LimitCount { get; set; }

        [SerializeInfo(key: "remaining_count", optional: false)]
        public int RemainingCount { get; set; }

        /// <summary>
        /// 販売終了日時
        /// </summary>
        [SerializeInfo(key: "end_at", optional: false)]
        public int? EndAtNullable { get; set; }

        /// <summary>
        /// Casts the folded value to uint: null gives 0, while a negative int wraps, so -1 becomes
        /// 4294967295.
        /// </summary>
        public uint EndAt {
            get { return (uint)(EndAtNullable ?? 0); }
        }

        /// <summary>
        /// 再販日時
        /// </summary>
        [SerializeInfo(key: "resell_at", optional: false)]
        public int? ResellAtNullable { get; set; }

        public uint ResellAt {
            get { return (uint)(ResellAtNullable ?? 0); }
        }

        [SerializeInfo(key: "order_number", optional: false)]
        public int OrderNumber { get; set; }

        [SerializeInfo(key: "updated_at", optional: false)]
        public int UpdatedAt { get; set; }

        [SerializeInfo(key: "banner_code", optional: false)]
        public string BannerCodeNullable { get; set; }

        /// <summary>
        /// Gives an empty string in place of null, so callers can use it without a null check.
        /// </summary>
        public string BannerCode {
            get { return BannerCodeNullable ?? string.Empty; }
        }

        [SerializeInfo(key: "icon_code", optional: false)]
        public string IconCode { get; set; }

        [SerializeInfo(key: "icon_background", optional: false)]
        public int IconBackground { get; set; }

        /// <summary>
        /// ストアがこの商品コードを売っているか
        /// </summary>
        public bool IsValidInStore(List<ProductInfo> storeProducts) {
            // Matches ProductCode by exact, case-sensitive string equality against each
            // ProductInfo.productId; an empty store list gives false, and List.Exists stops at the
            // first match.
            return storeProducts.Exists(storeProduct => storeProduct.productId == ProductCode);
        }

        public string ToDetailedString() {
            // Builds a one-line summary of the main fields for logging, leaving out the
            // description, bonus items, times and art; string concatenation prints a null field as
            // empty.
            return "code=" + ProductCode + " version=" + ProductVersion + " name=" + Name + " category=" + StoreCategory
                + " price=" + Price + " charged=" + Charged + " free=" + Free + " limit=" + LimitType + "/" + LimitCount
                + " remaining=" + RemainingCount;
        }

        /// <summary>
        /// product/validate の失敗の種類
        /// </summary>
        public enum FailureType {
            /// <summary>
            /// None is the enum's default value 0 and means validation did not fail; the other
            /// three name why it did.
            /// </summary>
            None,
            ProductNotFound,
            ChargedStoneFull,
            FreeStoneFull,
        }
    } // Product
} // LANRIVEX.Api
