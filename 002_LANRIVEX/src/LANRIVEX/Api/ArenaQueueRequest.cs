/*
 * Request body for arena/queue, giving a master arena id, an Arena.MatchingType and a custom flag.
 * Any field left unset keeps its type's default value.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class ArenaQueueRequest
    {
        public ArenaQueueRequest()
        {
        }

        [SerializeInfo("master_arena_id", false)]
        public int MasterArenaId { get; set; }

        [SerializeInfo("type", false)]
        public Arena.MatchingType Type { get; set; }

        [SerializeInfo("custom", false)]
        public bool Custom { get; set; }
    }
}
