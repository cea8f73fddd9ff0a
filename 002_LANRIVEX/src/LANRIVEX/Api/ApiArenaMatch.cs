/*
 * Wraps the arena/match endpoint. The constructor keeps an ArenaMatchRequest, Serialize packs it
 * with a new MsgPackSerializer, and Deserialize unpacks the reply into an ArenaMatchResponse held
 * in the inherited Response.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiArenaMatch : ApiBase
    {
        public ApiArenaMatch(ArenaMatchRequest request)
        {
            // The request is kept by reference, so any edit made to it before Serialize runs is
            // sent.
            Request = request;

            Url = "arena/match";
        }

        public ArenaMatchRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<ArenaMatchResponse>(bytes);
        }

        public ArenaMatchResponse ApiResponse
        {
            get
            {
                return (ArenaMatchResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
