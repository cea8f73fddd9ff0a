using System;
using System.Linq;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// 通知内容
    /// </summary>
    [Serializable()]
    public class Notifications
    {
        /// <summary>
        /// ClearedMasterMissionIds getter/setter
        /// </summary>
        /// <value>
        /// 達成したミッションID
        /// </value>
        [SerializeInfo(key: "cleared_master_mission_ids", optional: false)]
        public List<int> ClearedMasterMissionIds { get; set; }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <param name="notifications">比較する Notifications。</param>
        /// <returns>Equals メソッドは、指定したオブジェクトが現在のオブジェクトと等しい場合は true を返します。それ以外の場合は、false を返します。</returns>
        public bool EqualsValue(Notifications notifications) {
            // A null list equals only another null list, and a null list never equals an empty
            // list.
            if (this.ClearedMasterMissionIds == null) {
                if (notifications.ClearedMasterMissionIds != null) {
                    return false;
                }
            } else {
                if (notifications.ClearedMasterMissionIds == null) {
                    return false;
                }
                // The comparison is order-sensitive and counts duplicates. For example, [3, 5]
                // does not equal [5, 3].
                if (!this.ClearedMasterMissionIds.SequenceEqual(notifications.ClearedMasterMissionIds)) {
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
        public class NotificationsEqualityComparer : EqualityComparer<Notifications> {
            /// <summary>
            /// v1 must not be null, because it is dereferenced directly.
            /// </summary>
            public override bool Equals(Notifications v1, Notifications v2) {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash is computed from the list contents, in order.
            /// </summary>
            public override int GetHashCode(Notifications notifications) {
                if (notifications.ClearedMasterMissionIds == null) {
                    return 0;
                }
                int hash = 17;
                foreach (int id in notifications.ClearedMasterMissionIds) {
                    hash = unchecked(hash * 31 + id);
                }
                return hash;
            }
        } // NotificationsEqualityComparer
    } // Notifications
} // NY.Api
