using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// 達成度
    /// </summary>
    [Serializable()]
    public class MissionProgress
    {
        /// <summary>
        /// Currentを格納する変数
        /// </summary>
        [SerializeInfo(key: "current", optional: false)]
        public int? CurrentNullable { get; set; }

        /// <summary>
        /// Current getter
        /// </summary>
        /// <value>
        /// 現在
        /// </value>
        public int Current {
            get {
                int? value = CurrentNullable;
                // A missing current value reads as 0.
                return (value.HasValue) ? value.Value : 0;
            }
        }

        /// <summary>
        /// Targetを格納する変数
        /// </summary>
        [SerializeInfo(key: "target", optional: false)]
        public int? TargetNullable { get; set; }

        /// <summary>
        /// Target getter
        /// </summary>
        /// <value>
        /// 目標
        /// </value>
        public int Target {
            get {
                int? value = TargetNullable;
                // A missing target reads as 0. For example, if both fields are null, Current and
                // Target are both 0.
                return (value.HasValue) ? value.Value : 0;
            }
        }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <param name="missionProgress">比較する MissionProgress。</param>
        /// <returns>Equals メソッドは、指定したオブジェクトが現在のオブジェクトと等しい場合は true を返します。それ以外の場合は、false を返します。</returns>
        public bool EqualsValue(MissionProgress missionProgress) {
            // The argument must not be null. The comparison uses the coalesced values, so null and
            // 0 are treated as equal on both fields.
            if (this.Current != missionProgress.Current) {
                return false;
            }
            if (this.Target != missionProgress.Target) {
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
        public class MissionProgressEqualityComparer : EqualityComparer<MissionProgress> {
            /// <summary>
            /// v1 must not be null, because it is dereferenced directly.
            /// </summary>
            public override bool Equals(MissionProgress v1, MissionProgress v2) {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash is computed from Current and Target.
            /// </summary>
            public override int GetHashCode(MissionProgress missionProgress) {
                return unchecked((missionProgress.Current * 397) ^ missionProgress.Target);
            }
        } // MissionProgressEqualityComparer
    } // MissionProgress
} // NY.Api
