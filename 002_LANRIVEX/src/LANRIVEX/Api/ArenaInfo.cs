/*
 * Holds one arena season that is scheduled or running, as read from the server. It gives the
 * master arena the season uses, its serial number, its open period, the time windows inside that
 * period, and a message and detail link for display. Every property maps to one key, and the class
 * has no logic.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// 開催予定・開催中のアリーナ一件と、その開催の時間帯。
    /// </summary>
    [Serializable()]
    public class ArenaInfo
    {
        [SerializeInfo("master_arena_id", false)]
        public int MasterArenaId { get; set; }

        /// <summary>
        /// 開催の通し番号
        /// </summary>
        [SerializeInfo("order_number", false)]
        public int OrderNumber { get; set; }

        /// <summary>
        /// 開催期間(unix time)
        /// </summary>
        [SerializeInfo("start_at", false)]
        public int StartAt { get; set; }

        [SerializeInfo("end_at", false)]
        public int EndAt { get; set; }

        /// <summary>
        /// 開催期間のうち扉が開いている時間帯
        /// </summary>
        [SerializeInfo("time_zones", false)]
        public List<ArenaTimeZone> TimeZones { get; set; }

        [SerializeInfo("appeal_message", false)]
        public string AppealMessage { get; set; }

        [SerializeInfo("detail_url", false)]
        public string DetailUrl { get; set; }
    }
}
