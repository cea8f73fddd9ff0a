/*
 * Payload of the arena/match reply, holding only a QueueInfo under 'queue_info'.
 */
using Belterio.Serialization;
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class ArenaMatchResponseData
    {
        public ArenaMatchResponseData()
        {
        }

        [SerializeInfo("queue_info", false)]
        public QueueInfo QueueInfo { get; set; }
    }
}
