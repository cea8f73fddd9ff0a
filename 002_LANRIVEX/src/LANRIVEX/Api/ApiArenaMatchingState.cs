/*
 * Polls arena/matching_state without a request object and decodes the reply into an
 * ArenaMatchingStateResponse. ApiResponse exposes it by casting the inherited Response once
 * Deserialize has stored it.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiArenaMatchingState : ApiBase
    {
        public ApiArenaMatchingState()
        {
            Url = "arena/matching_state";
        }

        public override byte[] Serialize()
        {
            // No request type exists for this endpoint, so the body is null.
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<ArenaMatchingStateResponse>(bytes);
        }

        public ArenaMatchingStateResponse ApiResponse
        {
            get
            {
                return (ArenaMatchingStateResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
