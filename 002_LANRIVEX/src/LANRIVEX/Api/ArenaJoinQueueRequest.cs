/*
 * Request body for arena/join_queue, tagging a queue code string and a custom flag for
 * ApiArenaJoinQueue to serialize.
 */
using Belterio.Serialization;
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class ArenaJoinQueueRequest
    {
        public ArenaJoinQueueRequest()
        {
        }

        [SerializeInfo("queue_code", false)]
        public string QueueCode { get; set; }

        [SerializeInfo("custom", false)]
        public bool Custom { get; set; }
    }
}
