using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// 開催予定・開催中のアリーナ一件。
    /// </summary>
    [Serializable()]
    public class ArenaInfo
    {
        [SerializeInfo("master_arena_id", false)]
        public int MasterArenaId { get; set; }

        [SerializeInfo("order_number", false)]
        public int OrderNumber { get; set; }

        [SerializeInfo("start_at", false)]
        public int StartAt { get; set; }

        [SerializeInfo("end_at", false)]
        public int EndAt { get; set; }

        [SerializeInfo("detail_url", false)]
        public string DetailUrl { get; set; }
    }
}
