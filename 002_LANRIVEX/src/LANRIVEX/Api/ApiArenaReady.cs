/*
 * Sends an ArenaReadyRequest to arena/ready and decodes the reply into an ArenaReadyResponse. Each
 * Serialize and Deserialize call builds its own MsgPackSerializer, so no serializer state is
 * shared between calls or between instances.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiArenaReady : ApiBase
    {
        public ApiArenaReady(ArenaReadyRequest request)
        {
            Request = request;

            Url = "arena/ready";
        }

        public ArenaReadyRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            // Replaces any earlier Response, so calling Deserialize twice keeps only the second
            // reply.
            Response = serializer.Deserialize<ArenaReadyResponse>(bytes);
        }

        public ArenaReadyResponse ApiResponse
        {
            get
            {
                return (ArenaReadyResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
