/*
 * Holds one arena result the player has not viewed yet. The serializer fills it from the
 * "master_arena_id" and "win" keys, and EqualsValue treats two results as equal when both fields
 * match.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// まだ結果画面を見ていないアリーナの結果。
    /// </summary>
    [Serializable()]
    public class UnreadArenaResult
    {
        [SerializeInfo("master_arena_id", false)]
        public int MasterArenaId { get; set; }

        [SerializeInfo("win", false)]
        public bool Win { get; set; }

        /// <summary>
        /// The argument must not be null.
        /// </summary>
        public bool EqualsValue( UnreadArenaResult unreadArenaResult )
        {
            return MasterArenaId == unreadArenaResult.MasterArenaId && Win == unreadArenaResult.Win;
        }
    }
}
