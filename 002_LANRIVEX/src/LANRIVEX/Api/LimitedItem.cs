using System;
using System.Linq;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// 回数制限のある購入商品
    /// </summary>
    [Serializable()]
    public class LimitedItem
    {
        /// <summary>
        /// Type getter/setter
        /// </summary>
        /// <value>
        /// タイプ
        /// </value>
        [SerializeInfo(key: "type", optional: false)]
        public string Type { get; set; }

        /// <summary>
        /// Id getter/setter
        /// </summary>
        /// <value>
        /// ID
        /// </value>
        [SerializeInfo(key: "id", optional: false)]
        public int Id { get; set; }

        /// <summary>
        /// Count getter/setter
        /// </summary>
        /// <value>
        /// 購入数
        /// </value>
        [SerializeInfo(key: "count", optional: false)]
        public int Count { get; set; }

        /// <summary>
        /// LimitCount getter/setter
        /// </summary>
        /// <value>
        /// 購入上限回数
        /// </value>
        [SerializeInfo(key: "limit_count", optional: false)]
        public int LimitCount { get; set; }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <param name="limitedItem">比較する LimitedItem。</param>
        /// <returns>Equals メソッドは、指定したオブジェクトが現在のオブジェクトと等しい場合は true を返します。それ以外の場合は、false を返します。</returns>
        public bool EqualsValue(LimitedItem limitedItem) {
            // String != compares by value, so two separately built strings with the same text
            // count as equal. Two null Types also count as equal.
            if (this.Type != limitedItem.Type) {
                return false;
            }
            if (this.Id != limitedItem.Id) {
                return false;
            }
            // Count is part of the value. Two records for the same Type and Id with different
            // purchase counts are not duplicates.
            if (this.Count != limitedItem.Count) {
                return false;
            }
            if (this.LimitCount != limitedItem.LimitCount) {
                return false;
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
        public class LimitedItemEqualityComparer : EqualityComparer<LimitedItem> {
            /// <summary>
            /// The comparer forwards to EqualsValue, so v1 must not be null.
            /// </summary>
            public override bool Equals(LimitedItem v1, LimitedItem v2) {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash is a combination of Type, Id, Count and LimitCount, matching EqualsValue.
            /// </summary>
            public override int GetHashCode(LimitedItem limitedItem) {
                unchecked {
                    int hash = limitedItem.Type == null ? 0 : limitedItem.Type.GetHashCode();
                    hash = hash * 31 + limitedItem.Id;
                    hash = hash * 31 + limitedItem.Count;
                    hash = hash * 31 + limitedItem.LimitCount;
                    return hash;
                }
            }
        } // LimitedItemEqualityComparer
    } // LimitedItem
} // NY.Api
