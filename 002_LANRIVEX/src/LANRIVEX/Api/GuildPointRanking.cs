/*
 * Carries the ranking for one period: nullable start and end times, each with a wrapper that reads
 * null as 0, and the list of ranked guilds.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// 一期間分のギルドポイントランキング。
    /// </summary>
    [Serializable()]
    public class GuildPointRanking
    {
        [SerializeInfo("start_at", false)]
        public int? StartAtNullable { get; set; }

        public int StartAt { get { return this.StartAtNullable ?? 0; } }

        [SerializeInfo("end_at", false)]
        public int? EndAtNullable { get; set; }

        public int EndAt { get { return this.EndAtNullable ?? 0; } }

        /// <summary>
        /// Rows in the order they were sent, each carrying its own rank.
        /// </summary>
        [SerializeInfo("rankers", false)]
        public List<GuildPointRanker> Rankers { get; set; }
    }
}
