using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// 概要/詳細/開催期間
    /// </summary>
    [Serializable()]
    public class Maintenance
    {
        /// <summary>
        /// Title getter/setter
        /// </summary>
        /// <value>
        /// 概要
        /// </value>
        [SerializeInfo(key: "title", optional: false)]
        public string Title { get; set; }

        /// <summary>
        /// Description getter/setter
        /// </summary>
        /// <value>
        /// 詳細
        /// </value>
        [SerializeInfo(key: "description", optional: false)]
        public string Description { get; set; }

        /// <summary>
        /// StartAt getter/setter
        /// </summary>
        /// <value>
        /// メンテナンス開始日時
        /// </value>
        [SerializeInfo(key: "start_at", optional: false)]
        public int StartAt { get; set; }

        /// <summary>
        /// EndAtを格納する変数
        /// </summary>
        [SerializeInfo(key: "end_at", optional: false)]
        public int? EndAtNullable { get; set; }

        /// <summary>
        /// EndAt getter
        /// </summary>
        /// <value>
        /// メンテナンス終了日時
        /// </value>
        public int EndAt {
            get {
                int? value = EndAtNullable;
                // A missing end time reads as 0. A null EndAtNullable and an explicit 0 are
                // therefore indistinguishable through EndAt.
                return (value.HasValue) ? value.Value : 0;
            }
        }

        /// <summary>
        /// AnnouncementUrl getter/setter
        /// </summary>
        /// <value>
        /// お知らせURL
        /// </value>
        [SerializeInfo(key: "announcement_url", optional: false)]
        public string AnnouncementUrl { get; set; }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <param name="maintenance">比較する Maintenance。</param>
        /// <returns>Equals メソッドは、指定したオブジェクトが現在のオブジェクトと等しい場合は true を返します。それ以外の場合は、false を返します。</returns>
        public bool EqualsValue(Maintenance maintenance) {
            // The argument must not be null. Title, Description and AnnouncementUrl are compared
            // by string value, where null equals only null.
            if (this.Title != maintenance.Title) {
                return false;
            }
            if (this.Description != maintenance.Description) {
                return false;
            }
            if (this.StartAt != maintenance.StartAt) {
                return false;
            }
            // This compares the coalesced EndAt, so null and 0 end times are treated as equal.
            if (this.EndAt != maintenance.EndAt) {
                return false;
            }
            if (this.AnnouncementUrl != maintenance.AnnouncementUrl) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unpackメソッド
        /// HTTPレスポンスの中に含まれる Dictionary を Maintenance のオブジェクトに復元します
        /// </summary>
        /// <returns>
        /// Maintenance のオブジェクト
        /// </returns>
        /// <remarks>
        /// KeyNotFoundException が発生する場合は、API で定義された必要な情報がレスポンスに含まれていません。
        /// InvalidCastException が発生する場合は、レスポンスの型が正しくありません。
        /// </remarks>
        public static Maintenance Unpack(IDictionary<string, object> hash) {
            // Every key must be present. A missing key throws KeyNotFoundException, and a value of
            // the wrong boxed type throws InvalidCastException.
            Maintenance ret = new Maintenance();
            ret.Title = (string)hash["title"];
            ret.Description = (string)hash["description"];
            // The value must be boxed as a long. It is unboxed as long first and then narrowed to
            // int, so a boxed int would throw. Values outside the int range wrap, because the
            // narrowing cast is unchecked by default.
            ret.StartAt = (int)(long)hash["start_at"];
            // A null end_at value is stored as a null EndAtNullable.
            ret.EndAtNullable = (hash["end_at"] == null) ? (int?)null : (int)(long)hash["end_at"];
            ret.AnnouncementUrl = (string)hash["announcement_url"];
            return ret;
        }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <remarks>
        /// Linq での Distinct() の重複判定に使われます。
        /// つまり、重複判定から除外したい場合、このメソッドの判定対象からそのフィールドを外す必要があります。
        /// </remarks>
        public class MaintenanceEqualityComparer : EqualityComparer<Maintenance> {
            /// <summary>
            /// v1 must not be null, because it is dereferenced directly.
            /// </summary>
            public override bool Equals(Maintenance v1, Maintenance v2) {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash is derived from the fields compared by EqualsValue.
            /// </summary>
            public override int GetHashCode(Maintenance maintenance) {
                unchecked {
                    int hash = 17;
                    hash = hash * 31 + (maintenance.Title == null ? 0 : maintenance.Title.GetHashCode());
                    hash = hash * 31 + (maintenance.Description == null ? 0 : maintenance.Description.GetHashCode());
                    hash = hash * 31 + maintenance.StartAt;
                    hash = hash * 31 + maintenance.EndAt;
                    hash = hash * 31 + (maintenance.AnnouncementUrl == null ? 0 : maintenance.AnnouncementUrl.GetHashCode());
                    return hash;
                }
            }
        } // MaintenanceEqualityComparer
    } // Maintenance
} // NY.Api
