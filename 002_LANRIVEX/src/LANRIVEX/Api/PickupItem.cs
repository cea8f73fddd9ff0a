using System;
using System.Linq;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// ピックアップ武器
    /// </summary>
    [Serializable()]
    public class PickupItem
    {
        /// <summary>
        /// PickupOrder getter/setter
        /// </summary>
        /// <value>
        /// ピックアップの順番
        /// </value>
        [SerializeInfo(key: "pickup_order", optional: false)]
        public int PickupOrder { get; set; }

        /// <summary>
        /// Job getter/setter
        /// </summary>
        /// <value>
        /// 職業
        /// </value>
        [SerializeInfo(key: "job", optional: false)]
        public int Job { get; set; }

        /// <summary>
        /// MasterItemIds getter/setter
        /// </summary>
        /// <value>
        /// アイテムマスター ID
        /// </value>
        [SerializeInfo(key: "master_item_ids", optional: false)]
        public List<int> MasterItemIds { get; set; }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <param name="pickupItem">比較する PickupItem。</param>
        /// <returns>Equals メソッドは、指定したオブジェクトが現在のオブジェクトと等しい場合は true を返します。それ以外の場合は、false を返します。</returns>
        public bool EqualsValue(PickupItem pickupItem) {
            // The argument must not be null. PickupOrder and Job are compared before the ID list.
            if (this.PickupOrder != pickupItem.PickupOrder) {
                return false;
            }
            if (this.Job != pickupItem.Job) {
                return false;
            }
            // A null ID list equals only another null list, and a null list never equals an empty
            // one.
            if (this.MasterItemIds == null) {
                if (pickupItem.MasterItemIds != null) {
                    return false;
                }
            } else {
                if (pickupItem.MasterItemIds == null) {
                    return false;
                }
                // The comparison is order-sensitive. For example, [10, 20] does not equal [20,
                // 10].
                if (!this.MasterItemIds.SequenceEqual(pickupItem.MasterItemIds)) {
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
        public class PickupItemEqualityComparer : EqualityComparer<PickupItem> {
            /// <summary>
            /// v1 must not be null, because it is dereferenced directly.
            /// </summary>
            public override bool Equals(PickupItem v1, PickupItem v2) {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash combines PickupOrder and Job, which are among the compared fields.
            /// </summary>
            public override int GetHashCode(PickupItem pickupItem) {
                return unchecked(pickupItem.PickupOrder * 31 + pickupItem.Job);
            }
        } // PickupItemEqualityComparer
    } // PickupItem
} // NY.Api
