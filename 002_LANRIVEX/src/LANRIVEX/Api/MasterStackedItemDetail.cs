using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// スタックアイテムの詳細
    /// </summary>
    [Serializable()]
    public class MasterStackedItemDetail
    {
        /// <summary>
        /// Id getter/setter
        /// </summary>
        /// <value>
        /// マスターID
        /// </value>
        [SerializeInfo(key: "id", optional: false)]
        public int Id { get; set; }

        /// <summary>
        /// Source getter/setter
        /// </summary>
        /// <value>
        /// ソース情報
        /// </value>
        [SerializeInfo(key: "source", optional: false)]
        public MasterStackedItemSource Source { get; set; }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <param name="masterStackedItemDetail">比較する MasterStackedItemDetail。</param>
        /// <returns>Equals メソッドは、指定したオブジェクトが現在のオブジェクトと等しい場合は true を返します。それ以外の場合は、false を返します。</returns>
        public bool EqualsValue(MasterStackedItemDetail masterStackedItemDetail) {
            // The argument must not be null. Id is compared before Source.
            if (this.Id != masterStackedItemDetail.Id) {
                return false;
            }
            // Two null Sources are equal, and a null Source never equals a non-null one. The
            // nested comparison runs only when both sides are non-null.
            if (this.Source == null) {
                if (masterStackedItemDetail.Source != null) {
                    return false;
                }
            } else {
                if (masterStackedItemDetail.Source == null) {
                    return false;
                }
                // This compares the stage ID lists by order and content.
                if (!this.Source.EqualsValue(masterStackedItemDetail.Source)) {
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
        public class MasterStackedItemDetailEqualityComparer : EqualityComparer<MasterStackedItemDetail> {
            /// <summary>
            /// v1 must not be null, because it is dereferenced directly.
            /// </summary>
            public override bool Equals(MasterStackedItemDetail v1, MasterStackedItemDetail v2) {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash uses Id only and does not use Source.
            /// </summary>
            public override int GetHashCode(MasterStackedItemDetail masterStackedItemDetail) {
                return masterStackedItemDetail.Id.GetHashCode();
            }
        } // MasterStackedItemDetailEqualityComparer
    } // MasterStackedItemDetail
} // NY.Api
