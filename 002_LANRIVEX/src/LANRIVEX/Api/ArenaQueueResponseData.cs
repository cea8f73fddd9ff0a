/*
 * Payload of the arena/queue reply: the QueueInfo tagged 'queue_info'.
 */
using Belterio.Serialization;
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class ArenaQueueResponseData
    {
        public ArenaQueueResponseData()
        {
        }

        [SerializeInfo("queue_info", false)]
        public QueueInfo QueueInfo { get; set; }
    }
}
