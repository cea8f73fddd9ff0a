/*
 * Request body for arena/ready: a single ready flag tagged 'ready'.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class ArenaReadyRequest
    {
        public ArenaReadyRequest()
        {
        }

        [SerializeInfo("ready", false)]
        public bool Ready { get; set; }
    }
}
