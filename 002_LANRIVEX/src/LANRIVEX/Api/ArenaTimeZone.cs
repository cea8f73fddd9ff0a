/*
 * Carries one window when the arena doors are open, as two int unix times read from start_at and
 * end_at.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// アリーナの扉が開いている時間帯(unix time)。
    /// </summary>
    [Serializable()]
    public class ArenaTimeZone
    {
        [SerializeInfo("start_at", false)]
        public int StartAt { get; set; }

        [SerializeInfo("end_at", false)]
        public int EndAt { get; set; }
    }
}
