using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// 対人戦のステージ情報
    /// </summary>
    [Serializable()]
    public class MatchStage
    {
        /// <summary>
        /// Type getter/setter
        /// </summary>
        /// <value>
        /// ステージ
        /// </value>
        [SerializeInfo(key: "type", optional: false)]
        public MatchStageType Type { get; set; }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <param name="matchStage">比較する MatchStage。</param>
        /// <returns>Equals メソッドは、指定したオブジェクトが現在のオブジェクトと等しい場合は true を返します。それ以外の場合は、false を返します。</returns>
        public bool EqualsValue(MatchStage matchStage) {
            // The argument must not be null. Type is the only compared field.
            if (this.Type != matchStage.Type) {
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
        public class MatchStageEqualityComparer : EqualityComparer<MatchStage> {
            /// <summary>
            /// v1 must not be null, because it is dereferenced directly.
            /// </summary>
            public override bool Equals(MatchStage v1, MatchStage v2) {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash is derived from Type, the only compared field.
            /// </summary>
            public override int GetHashCode(MatchStage matchStage) {
                return matchStage.Type.GetHashCode();
            }
        } // MatchStageEqualityComparer

        /// <summary>
        /// The members take the implicit values 0, 1 and 2 in declaration order. Reordering them
        /// changes those values.
        /// </summary>
        public enum MatchStageType {
            Stage1,
            Stage2,
            Stage3
        }
    } // MatchStage
} // NY.Api
