using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// クエストのプレイ制限
    /// </summary>
    [Serializable()]
    public class PlayLimit
    {
        /// <summary>
        /// LimitType getter/setter
        /// </summary>
        /// <value>
        /// プレイ制限
        /// </value>
        [SerializeInfo(key: "limit_type", optional: false)]
        public int LimitType { get; set; }

        /// <summary>
        /// StageClearLimitを格納する変数
        /// </summary>
        [SerializeInfo(key: "stage_clear_limit", optional: false)]
        public int? StageClearLimitNullable { get; set; }

        /// <summary>
        /// StageClearLimit getter
        /// </summary>
        /// <value>
        /// クリア回数の上限
        /// </value>
        public int StageClearLimit {
            get {
                int? value = StageClearLimitNullable;
                // A missing clear limit reads as 0. A null limit and an explicit 0 therefore look
                // the same through StageClearLimit.
                return (value.HasValue) ? value.Value : 0;
            }
        }

        /// <summary>
        /// ClearedTimesを格納する変数
        /// </summary>
        [SerializeInfo(key: "cleared_times", optional: false)]
        public int? ClearedTimesNullable { get; set; }

        /// <summary>
        /// ClearedTimes getter
        /// </summary>
        /// <value>
        /// クリア済み回数
        /// </value>
        public int ClearedTimes {
            get {
                int? value = ClearedTimesNullable;
                // A missing cleared count reads as 0.
                return (value.HasValue) ? value.Value : 0;
            }
        }

        /// <summary>
        /// ResetAtを格納する変数
        /// </summary>
        [SerializeInfo(key: "reset_at", optional: false)]
        public int? ResetAtNullable { get; set; }

        /// <summary>
        /// ResetAt getter
        /// </summary>
        /// <value>
        /// リセット日時
        /// </value>
        public int ResetAt {
            get {
                int? value = ResetAtNullable;
                // A missing reset time reads as 0.
                return (value.HasValue) ? value.Value : 0;
            }
        }

        /// <summary>
        /// ConsumptionItemを格納する変数
        /// </summary>
        [SerializeInfo(key: "consumption_item", optional: false)]
        public MasterAbstractItem ConsumptionItemNullable { get; set; }

        /// <summary>
        /// ConsumptionItem getter
        /// </summary>
        /// <value>
        /// 消費するアイテム
        /// </value>
        public MasterAbstractItem ConsumptionItem {
            get {
                // There is no fallback here, unlike the int getters. ConsumptionItem can be null,
                // so callers must check it.
                return ConsumptionItemNullable;
            }
        }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <param name="playLimit">比較する PlayLimit。</param>
        /// <returns>Equals メソッドは、指定したオブジェクトが現在のオブジェクトと等しい場合は true を返します。それ以外の場合は、false を返します。</returns>
        public bool EqualsValue(PlayLimit playLimit) {
            // The argument must not be null. The int fields are compared through their coalesced
            // getters, so null and 0 are treated as equal.
            if (this.LimitType != playLimit.LimitType) {
                return false;
            }
            if (this.StageClearLimit != playLimit.StageClearLimit) {
                return false;
            }
            if (this.ClearedTimes != playLimit.ClearedTimes) {
                return false;
            }
            if (this.ResetAt != playLimit.ResetAt) {
                return false;
            }
            // A null consumption item equals only another null item. The nested EqualsValue runs
            // only when both sides are non-null.
            if (this.ConsumptionItem == null) {
                if (playLimit.ConsumptionItem != null) {
                    return false;
                }
            } else {
                if (playLimit.ConsumptionItem == null) {
                    return false;
                }
                if (!this.ConsumptionItem.EqualsValue(playLimit.ConsumptionItem)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <remarks>
        /// Linq での Distinct() の重複判定に使われます。
        /// つまり、重複判定から除外したい場合、このメソッドの判定対象からそのフィールドを外す必要があります。
        /// </remarks>
        public class PlayLimitEqualityComparer : EqualityComparer<PlayLimit> {
            /// <summary>
            /// v1 must not be null, because it is dereferenced directly.
            /// </summary>
            public override bool Equals(PlayLimit v1, PlayLimit v2) {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash is built from the compared int fields and does not use the consumption item.
            /// </summary>
            public override int GetHashCode(PlayLimit playLimit) {
                unchecked {
                    int hash = playLimit.LimitType;
                    hash = hash * 31 + playLimit.StageClearLimit;
                    hash = hash * 31 + playLimit.ClearedTimes;
                    hash = hash * 31 + playLimit.ResetAt;
                    return hash;
                }
            }
        } // PlayLimitEqualityComparer
    } // PlayLimit
} // NY.Api
