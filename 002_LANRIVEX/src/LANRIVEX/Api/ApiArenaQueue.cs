/*
 * Handles the arena/queue endpoint. Serialize packs the ArenaQueueRequest given to the
 * constructor, and Deserialize stores the decoded ArenaQueueResponse in the inherited Response for
 * ApiResponse to cast back.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiArenaQueue : ApiBase
    {
        public ApiArenaQueue(ArenaQueueRequest request)
        {
            Request = request;

            Url = "arena/queue";
        }

        public ArenaQueueRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<ArenaQueueResponse>(bytes);
        }

        public ArenaQueueResponse ApiResponse
        {
            get
            {
                // Read this only after Deserialize. The cast matches the type stored there and
                // throws only if something else set Response to another type.
                return (ArenaQueueResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
