using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// ランダムのソケット - 埋め込み可能な宝玉ID
    /// </summary>
    [Serializable()]
    public class RandomSocket
    {
        /// <summary>
        /// MasterJewelId getter/setter
        /// </summary>
        /// <value>
        /// 埋め込み可能な宝玉ID
        /// </value>
        [SerializeInfo(key: "master_jewel_id", optional: false)]
        public int MasterJewelId { get; set; }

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
        /// <param name="randomSocket">比較する RandomSocket。</param>
        /// <returns>Equals メソッドは、指定したオブジェクトが現在のオブジェクトと等しい場合は true を返します。それ以外の場合は、false を返します。</returns>
        public bool EqualsValue(RandomSocket randomSocket) {
            // The argument must not be null. The same jewel ID in a different slot does not count
            // as equal.
            if (this.MasterJewelId != randomSocket.MasterJewelId) {
                return false;
            }
            if (this.Slot != randomSocket.Slot) {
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
        public class RandomSocketEqualityComparer : EqualityComparer<RandomSocket> {
            /// <summary>
            /// v1 must not be null, because it is dereferenced directly.
            /// </summary>
            public override bool Equals(RandomSocket v1, RandomSocket v2) {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash is built from MasterJewelId and Slot.
            /// </summary>
            public override int GetHashCode(RandomSocket randomSocket) {
                return unchecked((randomSocket.MasterJewelId * 397) ^ randomSocket.Slot);
            }
        } // RandomSocketEqualityComparer
    } // RandomSocket
} // NY.Api
