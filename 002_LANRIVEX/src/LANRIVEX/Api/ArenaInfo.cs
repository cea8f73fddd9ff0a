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

        [SerializeInfo("time_zones", false)]
        public List<ArenaTimeZone> TimeZones { get; set; }

        [SerializeInfo("appeal_message", false)]
        public string AppealMessage { get; set; }

        [SerializeInfo("detail_url", false)]
        public string DetailUrl { get; set; }
    }
}
