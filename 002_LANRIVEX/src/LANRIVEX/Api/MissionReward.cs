using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// ミッションの報酬
    /// </summary>
    [Serializable()]
    public class MissionReward
    {
        /// <summary>
        /// MissionId getter/setter
        /// </summary>
        /// <value>
        /// マスタID
        /// </value>
        [SerializeInfo(key: "mission_id", optional: false)]
        public int MissionId { get; set; }

        /// <summary>
        /// AbstractItem getter/setter
        /// </summary>
        /// <value>
        /// 報酬アイテム
        /// </value>
        [SerializeInfo(key: "abstract_item", optional: false)]
        public AbstractItem AbstractItem { get; set; }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <param name="missionReward">比較する MissionReward。</param>
        /// <returns>Equals メソッドは、指定したオブジェクトが現在のオブジェクトと等しい場合は true を返します。それ以外の場合は、false を返します。</returns>
        public bool EqualsValue(MissionReward missionReward) {
            // The argument must not be null. MissionId is compared before the item.
            if (this.MissionId != missionReward.MissionId) {
                return false;
            }
            // A null item equals only another null item. The nested EqualsValue runs only when
            // both sides are non-null.
            if (this.AbstractItem == null) {
                if (missionReward.AbstractItem != null) {
                    return false;
                }
            } else {
                if (missionReward.AbstractItem == null) {
                    return false;
                }
                if (!this.AbstractItem.EqualsValue(missionReward.AbstractItem)) {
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
        public class MissionRewardEqualityComparer : EqualityComparer<MissionReward> {
            /// <summary>
            /// v1 must not be null, because it is dereferenced directly.
            /// </summary>
            public override bool Equals(MissionReward v1, MissionReward v2) {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash uses MissionId only, so values that are equal share a hash.
            /// </summary>
            public override int GetHashCode(MissionReward missionReward) {
                return missionReward.MissionId.GetHashCode();
            }
        } // MissionRewardEqualityComparer
    } // MissionReward
} // NY.Api
