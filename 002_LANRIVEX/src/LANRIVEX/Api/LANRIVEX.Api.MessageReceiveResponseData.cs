/*
 * Payload of the message-receive reply: a list of MessageReceivedResult entries read from
 * "messages".
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections.Generic;
    using System.Security;

    [Serializable]
    public class MessageReceiveResponseData
    {
        [SerializeInfo("messages", false)]
        public List<MessageReceivedResult> Messages { get; set; }
    }
}
