using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// メッセージ
    /// </summary>
    [Serializable()]
    public class Message
    {
        /// <summary>
        /// Id getter/setter
        /// </summary>
        /// <value>
        /// ID
        /// </value>
        [SerializeInfo(key: "id", optional: false)]
        public ulong Id { get; set; }

        /// <summary>
        /// ItemType getter/setter
        /// </summary>
        /// <value>
        /// メッセージ内容
        /// </value>
        [SerializeInfo(key: "item_type", optional: false)]
        public MessageItemType ItemType { get; set; }

        /// <summary>
        /// MasterIdを格納する変数
        /// </summary>
        [SerializeInfo(key: "master_id", optional: false)]
        public int? MasterIdNullable { get; set; }

        /// <summary>
        /// MasterId getter
        /// </summary>
        /// <value>
        /// マスタアイテムのマスタID
        /// </value>
        public int MasterId {
            get {
                int? value = MasterIdNullable;
                // A missing master ID reads as 0. A null MasterIdNullable and an explicit 0
                // therefore look the same through MasterId.
                return (value.HasValue) ? value.Value : 0;
            }
        }

        /// <summary>
        /// Title getter/setter
        /// </summary>
        /// <value>
        /// タイトル
        /// </value>
        [SerializeInfo(key: "title", optional: false)]
        public string Title { get; set; }

        /// <summary>
        /// Quantity getter/setter
        /// </summary>
        /// <value>
        /// 報酬数
        /// </value>
        [SerializeInfo(key: "quantity", optional: false)]
        public int Quantity { get; set; }

        /// <summary>
        /// ExpiresAt getter/setter
        /// </summary>
        /// <value>
        /// 有効期限
        /// </value>
        [SerializeInfo(key: "expires_at", optional: false)]
        public int ExpiresAt { get; set; }

        /// <summary>
        /// CreatedAt getter/setter
        /// </summary>
        /// <value>
        /// メッセージ作成日時
        /// </value>
        [SerializeInfo(key: "created_at", optional: false)]
        public int CreatedAt { get; set; }

        /// <summary>
        /// アイテムの種類に利用される列挙型
        /// </summary>
        /// <remarks>
        /// Message.MessageItemType に値を直接指定しての生成は推奨しません。
        /// TypeMessageItemType により、値を明記せずにインスタンスを生成してください。
        /// </remarks>
        public enum MessageItemType {
            /// <summary>
            /// The members take the implicit values 0 to 4 in declaration order. Inserting or
            /// reordering members shifts every later value.
            /// </summary>
            FreeCp,
            Gold,
            Item,
            Jewel,
            StackedItem
        }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <param name="message">比較する Message。</param>
        /// <returns>Equals メソッドは、指定したオブジェクトが現在のオブジェクトと等しい場合は true を返します。それ以外の場合は、false を返します。</returns>
        public bool EqualsValue(Message message) {
            // The argument must not be null. All fields, including Id, must match, so messages
            // with the same contents but different Ids are distinct.
            if (this.Id != message.Id) {
                return false;
            }
            if (this.ItemType != message.ItemType) {
                return false;
            }
            // This compares the coalesced MasterId, so a null master ID and a 0 master ID are
            // treated as equal.
            if (this.MasterId != message.MasterId) {
                return false;
            }
            if (this.Title != message.Title) {
                return false;
            }
            if (this.Quantity != message.Quantity) {
                return false;
            }
            if (this.ExpiresAt != message.ExpiresAt) {
                return false;
            }
            if (this.CreatedAt != message.CreatedAt) {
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
        public class MessageEqualityComparer : EqualityComparer<Message> {
            /// <summary>
            /// v1 must not be null, because it is dereferenced directly.
            /// </summary>
            public override bool Equals(Message v1, Message v2) {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash is derived from Id, which must match for two messages to be equal.
            /// </summary>
            public override int GetHashCode(Message message) {
                return message.Id.GetHashCode();
            }
        } // MessageEqualityComparer
    } // Message
} // NY.Api
