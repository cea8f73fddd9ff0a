using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// ユーザーの簡易情報
    /// </summary>
    [Serializable()]
    public class MemberSimpleInformation
    {
        /// <summary>
        /// FriendCode getter/setter
        /// </summary>
        /// <value>
        /// フレンドコード
        /// </value>
        [SerializeInfo(key: "friend_code", optional: false)]
        public string FriendCode { get; set; }

        /// <summary>
        /// LatestLoggedInAt getter/setter
        /// </summary>
        /// <value>
        /// 直近のログイン
        /// </value>
        [SerializeInfo(key: "latest_logged_in_at", optional: false)]
        public int LatestLoggedInAt { get; set; }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <param name="memberSimpleInformation">比較する MemberSimpleInformation。</param>
        /// <returns>Equals メソッドは、指定したオブジェクトが現在のオブジェクトと等しい場合は true を返します。それ以外の場合は、false を返します。</returns>
        public bool EqualsValue(MemberSimpleInformation memberSimpleInformation) {
            // The argument must not be null. FriendCode is compared by string value, and null
            // equals only null.
            if (this.FriendCode != memberSimpleInformation.FriendCode) {
                return false;
            }
            // LatestLoggedInAt is part of the value. The same friend code with a different login
            // time does not count as a duplicate.
            if (this.LatestLoggedInAt != memberSimpleInformation.LatestLoggedInAt) {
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
        public class MemberSimpleInformationEqualityComparer : EqualityComparer<MemberSimpleInformation> {
            /// <summary>
            /// v1 must not be null, because it is dereferenced directly.
            /// </summary>
            public override bool Equals(MemberSimpleInformation v1, MemberSimpleInformation v2) {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash is built from FriendCode and LatestLoggedInAt.
            /// </summary>
            public override int GetHashCode(MemberSimpleInformation memberSimpleInformation) {
                int friendCodeHash = memberSimpleInformation.FriendCode == null ? 0 : memberSimpleInformation.FriendCode.GetHashCode();
                return friendCodeHash ^ memberSimpleInformation.LatestLoggedInAt.GetHashCode();
            }
        } // MemberSimpleInformationEqualityComparer
    } // MemberSimpleInformation
} // NY.Api
