/*
 * Payload of arena/matching_state holding one QueueInfo, the same shape as the other arena queue
 * payloads.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class ArenaMatchingStateResponseData
    {
        public ArenaMatchingStateResponseData()
        {
        }

        [SerializeInfo("queue_info", false)]
        public QueueInfo QueueInfo { get; set; }
    }
}
