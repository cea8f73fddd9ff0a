/*
 * Reply envelope for "message/receive", holding its payload under the "response" key in Value.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Security;

    [Serializable]
    public class MessageReceiveResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public MessageReceiveResponseData Value { get; set; }
    }
}
