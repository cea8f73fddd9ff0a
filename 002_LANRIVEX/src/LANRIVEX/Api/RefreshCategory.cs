using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// リフレッシュのカテゴリ
    /// </summary>
    [Serializable()]
    public class RefreshCategory
    {
        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <param name="refreshCategory">比較する RefreshCategory。</param>
        /// <returns>Equals メソッドは、指定したオブジェクトが現在のオブジェクトと等しい場合は true を返します。それ以外の場合は、false を返します。</returns>
        public bool EqualsValue(RefreshCategory refreshCategory) {
            // The class has no fields, so any two instances compare as equal, and the argument is
            // never read.
            return true;
        }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <remarks>
        /// Linq での Distinct() の重複判定に使われます。
        /// つまり、重複判定から除外したい場合、このメソッドの判定対象からそのフィールドを外す必要があります。
        /// </remarks>
        public class RefreshCategoryEqualityComparer : EqualityComparer<RefreshCategory> {
            /// <summary>
            /// v1 must not be null, because it is dereferenced directly. A null v2 still yields
            /// true, because EqualsValue never reads its argument.
            /// </summary>
            public override bool Equals(RefreshCategory v1, RefreshCategory v2) {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash is the same constant for every instance, because all instances compare
            /// as equal.
            /// </summary>
            public override int GetHashCode(RefreshCategory refreshCategory) {
                return 0;
            }
        } // RefreshCategoryEqualityComparer

        /// <summary>
        ///  リフレッシュのカテゴリを表します
        /// </summary>
        /// <remarks>
        /// RefreshCategory.RefreshCategoryName に値を直接指定しての生成は推奨しません。
        /// TypeRefreshCategoryName により、値を明記せずにインスタンスを生成してください。
        /// </remarks>
        public enum RefreshCategoryName {
            /// <summary>
            /// Stone and Item take the implicit values 0 and 1. Reordering them changes those
            /// values.
            /// </summary>
            Stone,
            Item
        }
    } // RefreshCategory
} // NY.Api
