using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// 受け取った個々のメッセージの結果
    /// </summary>
    [Serializable()]
    public class MessageReceivedResult
    {
        /// <summary>
        /// Id getter/setter
        /// </summary>
        /// <value>
        /// メッセージID
        /// </value>
        [SerializeInfo(key: "id", optional: false)]
        public ulong Id { get; set; }

        /// <summary>
        /// AbstractItem getter/setter
        /// </summary>
        /// <value>
        /// メッセージに対応するアイテム - メッセージの受取に失敗した場合は null
        /// </value>
        [SerializeInfo(key: "abstract_item", optional: false)]
        public AbstractItem AbstractItem { get; set; }

        /// <summary>
        /// Errorを格納する変数
        /// </summary>
        [SerializeInfo(key: "error", optional: false)]
        public string ErrorNullable { get; set; }

        /// <summary>
        /// Error getter
        /// </summary>
        /// <value>
        /// 失敗した場合のエラー内容
        /// </value>
        public string Error {
            get {
                // A null error reads as string.Empty. Callers can test Error without a null check.
                return this.ErrorNullable ?? string.Empty;
            }
        }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <param name="messageReceivedResult">比較する MessageReceivedResult。</param>
        /// <returns>Equals メソッドは、指定したオブジェクトが現在のオブジェクトと等しい場合は true を返します。それ以外の場合は、false を返します。</returns>
        public bool EqualsValue(MessageReceivedResult messageReceivedResult) {
            // The argument must not be null. Id is compared first.
            if (this.Id != messageReceivedResult.Id) {
                return false;
            }
            // A null AbstractItem equals only another null AbstractItem.
            if (this.AbstractItem == null) {
                if (messageReceivedResult.AbstractItem != null) {
                    return false;
                }
            } else {
                if (messageReceivedResult.AbstractItem == null) {
                    return false;
                }
                if (!this.AbstractItem.EqualsValue(messageReceivedResult.AbstractItem)) {
                    return false;
                }
            }
            // This compares the coalesced Error, so a null error and an empty error are treated as
            // equal.
            if (this.Error != messageReceivedResult.Error) {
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
        public class MessageReceivedResultEqualityComparer : EqualityComparer<MessageReceivedResult> {
            /// <summary>
            /// v1 must not be null, because it is dereferenced directly.
            /// </summary>
            public override bool Equals(MessageReceivedResult v1, MessageReceivedResult v2) {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash is taken from Id, which EqualsValue compares.
            /// </summary>
            public override int GetHashCode(MessageReceivedResult messageReceivedResult) {
                return messageReceivedResult.Id.GetHashCode();
            }
        } // MessageReceivedResultEqualityComparer
    } // MessageReceivedResult
} // NY.Api
