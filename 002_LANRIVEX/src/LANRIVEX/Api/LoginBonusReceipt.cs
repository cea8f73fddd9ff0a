using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// ログインボーナス受け取りの記録
    /// </summary>
    [Serializable()]
    public class LoginBonusReceipt
    {
        /// <summary>
        /// LoginBonusSchedule getter/setter
        /// </summary>
        /// <value>
        /// ログインボーナスのスケジュール
        /// </value>
        [SerializeInfo(key: "login_bonus_schedule", optional: false)]
        public LoginBonusSchedule LoginBonusSchedule { get; set; }

        /// <summary>
        /// ReceivedTimes getter/setter
        /// </summary>
        /// <value>
        /// 受け取り回数
        /// </value>
        [SerializeInfo(key: "received_times", optional: false)]
        public int ReceivedTimes { get; set; }

        /// <summary>
        /// Day getter/setter
        /// </summary>
        /// <value>
        /// 受け取った日数
        /// </value>
        [SerializeInfo(key: "day", optional: false)]
        public int Day { get; set; }

        /// <summary>
        /// ReceivedAt getter/setter
        /// </summary>
        /// <value>
        /// ログインボーナスを受け取った日時
        /// </value>
        [SerializeInfo(key: "received_at", optional: false)]
        public int ReceivedAt { get; set; }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <param name="loginBonusReceipt">比較する LoginBonusReceipt。</param>
        /// <returns>Equals メソッドは、指定したオブジェクトが現在のオブジェクトと等しい場合は true を返します。それ以外の場合は、false を返します。</returns>
        public bool EqualsValue(LoginBonusReceipt loginBonusReceipt) {
            // Two null schedules are equal, and a null schedule never equals a non-null one. The
            // nested EqualsValue runs only when both sides are non-null, so it never sees a null
            // argument.
            if (this.LoginBonusSchedule == null) {
                if (loginBonusReceipt.LoginBonusSchedule != null) {
                    return false;
                }
            } else {
                if (loginBonusReceipt.LoginBonusSchedule == null) {
                    return false;
                }
                // The schedule is compared by value, which includes its reward list. Two receipts
                // that point to different schedule objects with identical contents are therefore
                // equal.
                if (!this.LoginBonusSchedule.EqualsValue(loginBonusReceipt.LoginBonusSchedule)) {
                    return false;
                }
            }
            if (this.ReceivedTimes != loginBonusReceipt.ReceivedTimes) {
                return false;
            }
            if (this.Day != loginBonusReceipt.Day) {
                return false;
            }
            // ReceivedAt is an int, so it is compared exactly, with no time tolerance.
            if (this.ReceivedAt != loginBonusReceipt.ReceivedAt) {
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
        public class LoginBonusReceiptEqualityComparer : EqualityComparer<LoginBonusReceipt> {
            /// <summary>
            /// v1 must not be null, because it is dereferenced directly.
            /// </summary>
            public override bool Equals(LoginBonusReceipt v1, LoginBonusReceipt v2) {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash uses the int fields compared by EqualsValue; the schedule is left out.
            /// </summary>
            public override int GetHashCode(LoginBonusReceipt loginBonusReceipt) {
                return unchecked((loginBonusReceipt.ReceivedTimes * 397 ^ loginBonusReceipt.Day) * 397 ^ loginBonusReceipt.ReceivedAt);
            }
        } // LoginBonusReceiptEqualityComparer
    } // LoginBonusReceipt
} // NY.Api
