/*
 * Calls arena/list without a request object and decodes the reply into an ArenaListResponse;
 * ApiResponse casts the stored Response back to that type.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiArenaList : ApiBase
    {
        public ApiArenaList()
        {
            Url = "arena/list";
        }

        public override byte[] Serialize()
        {
            // Returns null, not an empty array, because this endpoint has no request body.
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<ArenaListResponse>(bytes);
        }

        public ArenaListResponse ApiResponse
        {
            get
            {
                return (ArenaListResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
