using System;
using System.Linq;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// スタックアイテムのソース
    /// </summary>
    [Serializable()]
    public class MasterStackedItemSource
    {
        /// <summary>
        /// StageIds getter/setter
        /// </summary>
        /// <value>
        /// ステージIDリスト
        /// </value>
        [SerializeInfo(key: "stage_ids", optional: false)]
        public List<int> StageIds { get; set; }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <param name="masterStackedItemSource">比較する MasterStackedItemSource。</param>
        /// <returns>Equals メソッドは、指定したオブジェクトが現在のオブジェクトと等しい場合は true を返します。それ以外の場合は、false を返します。</returns>
        public bool EqualsValue(MasterStackedItemSource masterStackedItemSource) {
            // A null list equals only another null list. A null list and an empty list are not
            // equal.
            if (this.StageIds == null) {
                if (masterStackedItemSource.StageIds != null) {
                    return false;
                }
            } else {
                if (masterStackedItemSource.StageIds == null) {
                    return false;
                }
                // The comparison is order-sensitive. For example, [1, 2] does not equal [2, 1],
                // and [1] does not equal [1, 1], so duplicates count.
                if (!this.StageIds.SequenceEqual(masterStackedItemSource.StageIds)) {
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
        public class MasterStackedItemSourceEqualityComparer : EqualityComparer<MasterStackedItemSource> {
            /// <summary>
            /// v1 must not be null, because it is dereferenced directly.
            /// </summary>
            public override bool Equals(MasterStackedItemSource v1, MasterStackedItemSource v2) {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash is computed from the list contents in order.
            /// </summary>
            public override int GetHashCode(MasterStackedItemSource masterStackedItemSource) {
                if (masterStackedItemSource.StageIds == null) {
                    return 0;
                }
                int hash = 17;
                foreach (int stageId in masterStackedItemSource.StageIds) {
                    hash = unchecked(hash * 31 + stageId);
                }
                return hash;
            }
        } // MasterStackedItemSourceEqualityComparer
    } // MasterStackedItemSource
} // NY.Api
