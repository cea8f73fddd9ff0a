/*
 * Request body for battle/ready: a single flag tagged 'ready'.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleReadyRequest
    {
        public BattleReadyRequest()
        {
        }

        [SerializeInfo("ready", false)]
        public bool Ready { get; set; }
    }
}
