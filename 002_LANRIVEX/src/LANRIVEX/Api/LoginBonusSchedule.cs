using System;
using System.Linq;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// ログインボーナスのスケジュール
    /// </summary>
    [Serializable()]
    public class LoginBonusSchedule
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
        /// Title getter/setter
        /// </summary>
        /// <value>
        /// タイトル
        /// </value>
        [SerializeInfo(key: "title", optional: false)]
        public string Title { get; set; }

        /// <summary>
        /// BonusType getter/setter
        /// </summary>
        /// <value>
        /// ログインボーナスの種類
        /// </value>
        [SerializeInfo(key: "bonus_type", optional: false)]
        public LoginBonusType BonusType { get; set; }

        /// <summary>
        /// BannerCodeを格納する変数
        /// </summary>
        [SerializeInfo(key: "banner_code", optional: false)]
        public string BannerCodeNullable { get; set; }

        /// <summary>
        /// BannerCode getter
        /// </summary>
        /// <value>
        /// バナーコード
        /// </value>
        public string BannerCode {
            get {
                // A missing or null banner code reads as string.Empty. Callers can therefore use
                // BannerCode without a null check.
                return this.BannerCodeNullable ?? string.Empty;
            }
        }

        /// <summary>
        /// StartAt getter/setter
        /// </summary>
        /// <value>
        /// 開始日
        /// </value>
        [SerializeInfo(key: "start_at", optional: false)]
        public int StartAt { get; set; }

        /// <summary>
        /// EndAt getter/setter
        /// </summary>
        /// <value>
        /// 終了日
        /// </value>
        [SerializeInfo(key: "end_at", optional: false)]
        public int EndAt { get; set; }

        /// <summary>
        /// OrderNumber getter/setter
        /// </summary>
        /// <value>
        /// 表示順 - 昇順で並んでいるので、小さい順に表示させれば OK
        /// </value>
        [SerializeInfo(key: "order_number", optional: false)]
        public int OrderNumber { get; set; }

        /// <summary>
        /// LoginBonusRewards getter/setter
        /// </summary>
        /// <value>
        /// 報酬リスト
        /// </value>
        [SerializeInfo(key: "login_bonus_rewards", optional: false)]
        public List<LoginBonusReward> LoginBonusRewards { get; set; }

        /// <summary>
        /// ログインボーナスの種類に利用される列挙型
        /// </summary>
        /// <remarks>
        /// LoginBonusSchedule.LoginBonusType に値を直接指定しての生成は推奨しません。
        /// TypeLoginBonusType により、値を明記せずにインスタンスを生成してください。
        /// </remarks>
        public enum LoginBonusType {
            /// <summary>
            /// Regular and Campaign take the implicit values 0 and 1. Reordering or inserting
            /// members changes those numeric values.
            /// </summary>
            Regular,
            Campaign
        }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <param name="loginBonusSchedule">比較する LoginBonusSchedule。</param>
        /// <returns>Equals メソッドは、指定したオブジェクトが現在のオブジェクトと等しい場合は true を返します。それ以外の場合は、false を返します。</returns>
        public bool EqualsValue(LoginBonusSchedule loginBonusSchedule) {
            // The argument must not be null. All scalar fields are compared before the reward
            // list.
            if (this.Id != loginBonusSchedule.Id) {
                return false;
            }
            if (this.Title != loginBonusSchedule.Title) {
                return false;
            }
            if (this.BonusType != loginBonusSchedule.BonusType) {
                return false;
            }
            // This compares the coalesced BannerCode, so a null banner code and an empty one are
            // treated as equal.
            if (this.BannerCode != loginBonusSchedule.BannerCode) {
                return false;
            }
            if (this.StartAt != loginBonusSchedule.StartAt) {
                return false;
            }
            if (this.EndAt != loginBonusSchedule.EndAt) {
                return false;
            }
            if (this.OrderNumber != loginBonusSchedule.OrderNumber) {
                return false;
            }
            // Two null reward lists are equal, and a null list never equals an empty list.
            if (this.LoginBonusRewards == null) {
                if (loginBonusSchedule.LoginBonusRewards != null) {
                    return false;
                }
            } else {
                if (loginBonusSchedule.LoginBonusRewards == null) {
                    return false;
                }
                // SequenceEqual is order-sensitive and length-sensitive. For example, the lists
                // [day1, day2] and [day2, day1] are not equal, and two empty lists are equal.
                if (!this.LoginBonusRewards.SequenceEqual(loginBonusSchedule.LoginBonusRewards, new LoginBonusReward.LoginBonusRewardEqualityComparer())) {
                    return false;
                }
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
        public class LoginBonusScheduleEqualityComparer : EqualityComparer<LoginBonusSchedule> {
            /// <summary>
            /// v1 must not be null, because it is dereferenced directly.
            /// </summary>
            public override bool Equals(LoginBonusSchedule v1, LoginBonusSchedule v2) {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash uses only Id, which is one of the compared fields.
            /// </summary>
            public override int GetHashCode(LoginBonusSchedule loginBonusSchedule) {
                return loginBonusSchedule.Id.GetHashCode();
            }
        } // LoginBonusScheduleEqualityComparer
    } // LoginBonusSchedule
} // NY.Api
