using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// レアリティ重み
    /// </summary>
    [Serializable()]
    public class RarityWeight
    {
        /// <summary>
        /// Rarity getter/setter
        /// </summary>
        /// <value>
        /// レアリティ
        /// </value>
        [SerializeInfo(key: "rarity", optional: false)]
        public int Rarity { get; set; }

        /// <summary>
        /// Weight getter/setter
        /// </summary>
        /// <value>
        /// 重み
        /// </value>
        [SerializeInfo(key: "weight", optional: false)]
        public float Weight { get; set; }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <param name="rarityWeight">比較する RarityWeight。</param>
        /// <returns>Equals メソッドは、指定したオブジェクトが現在のオブジェクトと等しい場合は true を返します。それ以外の場合は、false を返します。</returns>
        public bool EqualsValue(RarityWeight rarityWeight) {
            // The argument must not be null. Rarity is compared before Weight.
            if (this.Rarity != rarityWeight.Rarity) {
                return false;
            }
            // Weight is a float compared exactly, so 0.1f only equals an identical 0.1f. A NaN
            // weight never equals anything, including another NaN.
            if (this.Weight != rarityWeight.Weight) {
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
        public class RarityWeightEqualityComparer : EqualityComparer<RarityWeight> {
            /// <summary>
            /// v1 must not be null, because it is dereferenced directly.
            /// </summary>
            public override bool Equals(RarityWeight v1, RarityWeight v2) {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash is computed from Rarity and Weight.
            /// </summary>
            public override int GetHashCode(RarityWeight rarityWeight) {
                return rarityWeight.Rarity.GetHashCode() ^ (rarityWeight.Weight == 0f ? 0f : rarityWeight.Weight).GetHashCode();
            }
        } // RarityWeightEqualityComparer
    } // RarityWeight
} // NY.Api
