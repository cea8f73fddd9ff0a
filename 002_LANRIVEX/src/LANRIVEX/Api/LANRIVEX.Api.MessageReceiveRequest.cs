/*
 * Request body for "message/receive", listing message ids as unsigned 64-bit values under
 * "message_ids".
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections.Generic;
    using System.Security;

    [Serializable]
    public class MessageReceiveRequest
    {
        [SerializeInfo("message_ids", false)]
        public List<ulong> MessageIds { get; set; }
    }
}
