/*
 * Payload of arena/ready: the QueueInfo returned after the ready flag is sent.
 */
using Belterio.Serialization;
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class ArenaReadyResponseData
    {
        public ArenaReadyResponseData()
        {
        }

        [SerializeInfo("queue_info", false)]
        public QueueInfo QueueInfo { get; set; }
    }
}
