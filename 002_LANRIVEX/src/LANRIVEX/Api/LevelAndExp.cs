using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// レベルと経験値
    /// </summary>
    [Serializable()]
    public class LevelAndExp
    {
        /// <summary>
        /// Level getter/setter
        /// </summary>
        /// <value>
        /// 現在のレベル
        /// </value>
        [SerializeInfo(key: "level", optional: false)]
        public int Level { get; set; }

        /// <summary>
        /// Exp getter/setter
        /// </summary>
        /// <value>
        /// 現在の経験値
        /// </value>
        [SerializeInfo(key: "exp", optional: false)]
        public int Exp { get; set; }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <param name="levelAndExp">比較する LevelAndExp。</param>
        /// <returns>Equals メソッドは、指定したオブジェクトが現在のオブジェクトと等しい場合は true を返します。それ以外の場合は、false を返します。</returns>
        public bool EqualsValue(LevelAndExp levelAndExp) {
            // The argument must not be null; a null argument throws NullReferenceException on the
            // first property access. Fields are compared in declaration order, and the first
            // difference returns false.
            if (this.Level != levelAndExp.Level) {
                return false;
            }
            if (this.Exp != levelAndExp.Exp) {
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
        public class LevelAndExpEqualityComparer : EqualityComparer<LevelAndExp> {
            /// <summary>
            /// v1 must not be null, because it is dereferenced directly. If v2 is null, EqualsValue
            /// throws when it reads v2's fields.
            /// </summary>
            public override bool Equals(LevelAndExp v1, LevelAndExp v2) {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash comes from Level and Exp, matching the fields compared by Equals. Passing
            /// null throws.
            /// </summary>
            public override int GetHashCode(LevelAndExp levelAndExp) {
                return unchecked(levelAndExp.Level * 397) ^ levelAndExp.Exp;
            }
        } // LevelAndExpEqualityComparer
    } // LevelAndExp
} // NY.Api
