/*
 * Defines the arena/change_queue_state call. The constructor stores the request and URL, and
 * Serialize packs the Joinable flag with MessagePack. Deserialize reads the reply into
 * ArenaChangeQueueStateResponse, whose body carries the updated QueueInfo.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// The owner opens or closes the arena party room to joiners at "arena/change_queue_state" and
    /// reads back the queue.
    /// </summary>
    public class ApiArenaChangeQueueState : ApiBase
    {
        public ApiArenaChangeQueueState(ArenaChangeQueueStateRequest request)
        {
            Request = request;

            Url = "arena/change_queue_state";
        }

        /// <summary>
        /// Set only in the constructor, so each call object sends the request it was built with.
        /// </summary>
        public ArenaChangeQueueStateRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<ArenaChangeQueueStateResponse>(bytes);
        }

        public ArenaChangeQueueStateResponse ApiResponse
        {
            get
            {
                // Gives null until a reply has been read.
                return (ArenaChangeQueueStateResponse)Response;
            }
        }

        /// <summary>
        /// Nothing to copy from the dictionary form, because the typed reply already holds the
        /// queue.
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    [Serializable]
    public class ArenaChangeQueueStateRequest
    {
        [SerializeInfo("joinable", false)]
        public bool Joinable { get; set; }
    }

    [Serializable]
    public class ArenaChangeQueueStateResponseData
    {
        /// <summary>
        /// The queue as the server holds it after the change.
        /// </summary>
        [SerializeInfo("queue_info", false)]
        public QueueInfo QueueInfo { get; set; }
    }

    [Serializable]
    public class ArenaChangeQueueStateResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public ArenaChangeQueueStateResponseData Value { get; set; }
    }
}
