/*
 * Holds one open stage with the user's progress on it and its play limit, as read from the server.
 * Its limit checks match those on ActiveMasterArea.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// 公開中のステージと、ユーザーの進み具合(eSTAGE_USERSTATUS の値)。
    /// </summary>
    [Serializable()]
    public class ActiveMasterStage
    {
        [SerializeInfo("id", false)]
        public int Id { get; set; }

        [SerializeInfo("user_status", false)]
        public int UserStatus { get; set; }

        /// <summary>
        /// いま挑戦できるか
        /// </summary>
        [SerializeInfo("is_active", false)]
        public bool IsActive { get; set; }

        [SerializeInfo("play_limit", false)]
        public PlayLimit PlayLimit { get; set; }

        /// <summary>
        /// A missing PlayLimit means unlimited, which keeps IsClearLimit from touching a null
        /// PlayLimit.
        /// </summary>
        public bool IsUnlimited
        {
            get { return PlayLimit == null || PlayLimit.LimitType == Constants.SCHEDULE_LIMIT_TYPE_UNLIMITED; }
        }

        /// <summary>
        /// 回数制限のあるステージで、クリア回数が上限に達している
        /// </summary>
        public bool IsClearLimit
        {
            // A limit that has no clear count set is never treated as reached.
            get { return !IsUnlimited && PlayLimit.StageClearLimitNullable.HasValue && PlayLimit.ClearedTimes >= PlayLimit.StageClearLimit; }
        }
    }
}
