/*
 * Describes an area open to the player, with its stages, play limit and latest publishing window,
 * as read from the server. Three computed properties derive from those fields: IsClearLimit builds
 * on IsUnlimited, and IsScheduleLimit checks only whether a window was sent.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// 公開対象の地域と、その中のステージ。
    /// </summary>
    [Serializable()]
    public class ActiveMasterArea
    {
        /// <summary>
        /// 公開期間
        /// </summary>
        [Serializable()]
        public class Schedule
        {
            [SerializeInfo("start_at", false)]
            public int StartAt { get; set; }

            [SerializeInfo("end_at", false)]
            public int EndAt { get; set; }
        }

        [SerializeInfo("id", false)]
        public int Id { get; set; }

        /// <summary>
        /// いま公開されているか
        /// </summary>
        [SerializeInfo("is_active", false)]
        public bool IsActive { get; set; }

        /// <summary>
        /// 回数制限が地域ではなくステージごとにかかるか
        /// </summary>
        [SerializeInfo("is_stage_limit", false)]
        public bool IsStageLimit { get; set; }

        [SerializeInfo("sort_time", false)]
        public int SortTime { get; set; }

        [SerializeInfo("play_limit", false)]
        public PlayLimit PlayLimit { get; set; }

        /// <summary>
        /// 直近の公開期間。常設の地域はnull。
        /// </summary>
        [SerializeInfo("recently_published_schedule", false)]
        public Schedule RecentlyPublishedSchedule { get; set; }

        [SerializeInfo("active_master_stages", false)]
        public List<ActiveMasterStage> ActiveMasterStages { get; set; }

        /// <summary>
        /// A missing PlayLimit counts as unlimited, so the limit check below never dereferences a
        /// null PlayLimit.
        /// </summary>
        public bool IsUnlimited
        {
            get { return PlayLimit == null || PlayLimit.LimitType == Constants.SCHEDULE_LIMIT_TYPE_UNLIMITED; }
        }

        /// <summary>
        /// 回数制限のある地域で、クリア回数が上限に達している
        /// </summary>
        public bool IsClearLimit
        {
            // True only when a limit applies, a clear count limit is set and the cleared count has
            // reached it. For example, with a limit of 3, ClearedTimes 3 gives true and 2 gives
            // false.
            get { return !IsUnlimited && PlayLimit.StageClearLimitNullable.HasValue && PlayLimit.ClearedTimes >= PlayLimit.StageClearLimit; }
        }

        public bool IsScheduleLimit
        {
            get { return RecentlyPublishedSchedule != null; }
        }
    }
}
