/*
 * Defines the arena/find_queue call. The constructor stores the request and URL, and Serialize
 * packs the queue code and Custom flag with MessagePack. Deserialize reads back an
 * ArenaFindQueueResponse whose body holds the found QueueInfo.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// Looks up an arena party room by its code at "arena/find_queue" and reads back its queue.
    /// </summary>
    public class ApiArenaFindQueue : ApiBase
    {
        public ApiArenaFindQueue(ArenaFindQueueRequest request)
        {
            Request = request;

            Url = "arena/find_queue";
        }

        /// <summary>
        /// Assigned only in the constructor, and Serialize packs it as is.
        /// </summary>
        public ArenaFindQueueRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            // Each call replaces Response, which ApiResponse then casts back to this type.
            Response = serializer.Deserialize<ArenaFindQueueResponse>(bytes);
        }

        public ArenaFindQueueResponse ApiResponse
        {
            get
            {
                return (ArenaFindQueueResponse)Response;
            }
        }

        /// <summary>
        /// Empty: the typed reply already holds the queue, so the dictionary form goes unused.
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    [Serializable]
    public class ArenaFindQueueRequest
    {
        [SerializeInfo("queue_code", false)]
        public string QueueCode { get; set; }

        [SerializeInfo("custom", false)]
        public bool Custom { get; set; }
    }

    [Serializable]
    public class ArenaFindQueueResponseData
    {
        /// <summary>
        /// The room that matches the code, as the server returns it.
        /// </summary>
        [SerializeInfo("queue_info", false)]
        public QueueInfo QueueInfo { get; set; }
    }

    [Serializable]
    public class ArenaFindQueueResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public ArenaFindQueueResponseData Value { get; set; }
    }
}
