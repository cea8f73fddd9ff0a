/*
 * Payload of the arena/join_queue reply, holding the QueueInfo found under the 'queue_info' tag.
 */
using Belterio.Serialization;
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class ArenaJoinQueueResponseData
    {
        public ArenaJoinQueueResponseData()
        {
        }

        [SerializeInfo("queue_info", false)]
        public QueueInfo QueueInfo { get; set; }
    }
}
