/*
 * Payload of arena/list: a list of ArenaInfo entries with play_count and play_limit integers,
 * which read 0 when unset.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class ArenaListResponseData
    {
        public ArenaListResponseData()
        {
        }

        /// <summary>
        /// Has no initializer, so it stays null unless deserialization fills it.
        /// </summary>
        [SerializeInfo("arenas", false)]
        public List<ArenaInfo> Arenas { get; set; }

        [SerializeInfo("play_count", false)]
        public int PlayCount { get; set; }

        [SerializeInfo("play_limit", false)]
        public int PlayLimit { get; set; }
    }
}
