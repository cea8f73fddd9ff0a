using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// ログインボーナスの報酬
    /// </summary>
    [Serializable()]
    public class LoginBonusReward
    {
        /// <summary>
        /// Day getter/setter
        /// </summary>
        /// <value>
        /// 日数
        /// </value>
        [SerializeInfo(key: "day", optional: false)]
        public int Day { get; set; }

        /// <summary>
        /// MasterId getter/setter
        /// </summary>
        /// <value>
        /// 報酬のマスタID
        /// </value>
        [SerializeInfo(key: "master_id", optional: false)]
        public int MasterId { get; set; }

        /// <summary>
        /// ItemType getter/setter
        /// </summary>
        /// <value>
        /// アイテムタイプ
        /// </value>
        [SerializeInfo(key: "item_type", optional: false)]
        public string ItemType { get; set; }

        /// <summary>
        /// Amount getter/setter
        /// </summary>
        /// <value>
        /// 数量
        /// </value>
        [SerializeInfo(key: "amount", optional: false)]
        public int Amount { get; set; }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <param name="loginBonusReward">比較する LoginBonusReward。</param>
        /// <returns>Equals メソッドは、指定したオブジェクトが現在のオブジェクトと等しい場合は true を返します。それ以外の場合は、false を返します。</returns>
        public bool EqualsValue(LoginBonusReward loginBonusReward) {
            // The argument must not be null. Day, MasterId, ItemType and Amount must all match for
            // two rewards to be equal.
            if (this.Day != loginBonusReward.Day) {
                return false;
            }
            if (this.MasterId != loginBonusReward.MasterId) {
                return false;
            }
            // ItemType is a string compared by value. A null ItemType equals only another null; it
            // never equals an empty string.
            if (this.ItemType != loginBonusReward.ItemType) {
                return false;
            }
            if (this.Amount != loginBonusReward.Amount) {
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
        public class LoginBonusRewardEqualityComparer : EqualityComparer<LoginBonusReward> {
            /// <summary>
            /// This comparer is also used by LoginBonusSchedule to compare reward lists element by
            /// element. v1 must not be null.
            /// </summary>
            public override bool Equals(LoginBonusReward v1, LoginBonusReward v2) {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash is derived from the four compared fields.
            /// </summary>
            public override int GetHashCode(LoginBonusReward loginBonusReward) {
                unchecked {
                    int hash = 17;
                    hash = hash * 31 + loginBonusReward.Day;
                    hash = hash * 31 + loginBonusReward.MasterId;
                    hash = hash * 31 + (loginBonusReward.ItemType == null ? 0 : loginBonusReward.ItemType.GetHashCode());
                    hash = hash * 31 + loginBonusReward.Amount;
                    return hash;
                }
            }
        } // LoginBonusRewardEqualityComparer
    } // LoginBonusReward
} // NY.Api
