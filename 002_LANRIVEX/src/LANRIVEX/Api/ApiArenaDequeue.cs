/*
 * Defines the arena/dequeue call. It has no request body and its reply body is empty, so callers
 * learn the outcome only from the error code and notifications in ApiResponseBase.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// Leaves the arena queue the player is waiting in, at "arena/dequeue"; it sends no body.
    /// </summary>
    public class ApiArenaDequeue : ApiBase
    {
        public ApiArenaDequeue()
        {
            Url = "arena/dequeue";
        }

        public override byte[] Serialize()
        {
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<ArenaDequeueResponse>(bytes);
        }

        public ArenaDequeueResponse ApiResponse
        {
            get
            {
                return (ArenaDequeueResponse)Response;
            }
        }

        /// <summary>
        /// Left empty because the reply has no fields to read.
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    /// <summary>
    /// Has no fields. It only lets the response key deserialize to a typed object.
    /// </summary>
    [Serializable]
    public class ArenaDequeueResponseData
    {
    }

    [Serializable]
    public class ArenaDequeueResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public ArenaDequeueResponseData Value { get; set; }
    }
}
