using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// 通常のソケット - 埋め込み済みの宝玉
    /// </summary>
    [Serializable()]
    public class NormalSocket
    {
        /// <summary>
        /// JewelId getter/setter
        /// </summary>
        /// <value>
        /// 埋め込み済みの宝玉ID
        /// </value>
        [SerializeInfo(key: "jewel_id", optional: false)]
        public ulong JewelId { get; set; }

        /// <summary>
        /// Slot getter/setter
        /// </summary>
        /// <value>
        /// スロット
        /// </value>
        [SerializeInfo(key: "slot", optional: false)]
        public int Slot { get; set; }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <param name="normalSocket">比較する NormalSocket。</param>
        /// <returns>Equals メソッドは、指定したオブジェクトが現在のオブジェクトと等しい場合は true を返します。それ以外の場合は、false を返します。</returns>
        public bool EqualsValue(NormalSocket normalSocket) {
            // The argument must not be null. The same jewel in a different slot does not count as
            // equal.
            if (this.JewelId != normalSocket.JewelId) {
                return false;
            }
            if (this.Slot != normalSocket.Slot) {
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
        public class NormalSocketEqualityComparer : EqualityComparer<NormalSocket> {
            /// <summary>
            /// v1 must not be null, because it is dereferenced directly.
            /// </summary>
            public override bool Equals(NormalSocket v1, NormalSocket v2) {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash is built from JewelId and Slot.
            /// </summary>
            public override int GetHashCode(NormalSocket normalSocket) {
                return normalSocket.JewelId.GetHashCode() * 31 + normalSocket.Slot.GetHashCode();
            }
        } // NormalSocketEqualityComparer
    } // NormalSocket
} // NY.Api
