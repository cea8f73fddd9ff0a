/*
 * Defines the reply shapes for arena history data and the call object for the arena/join_queue
 * endpoint. ApiArenaJoinQueue keeps the ArenaJoinQueueRequest given to its constructor and packs
 * it into bytes with a new MsgPackSerializer in Serialize. Deserialize turns the reply bytes into
 * an ArenaJoinQueueResponse and stores it in the inherited Response, which ApiResponse casts back.
 * Serialize and Deserialize do not depend on each other, but ApiResponse only has meaning after
 * Deserialize has run.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class ArenaHistoryResponseData
    {
        public ArenaHistoryResponseData()
        {
        }

        [SerializeInfo("arena_histories", false)]
        public List<ArenaHistory> ArenaHistories { get; set; }

        [SerializeInfo("arena_total_mvp", false)]
        public ArenaTotalMvp ArenaTotalMvp { get; set; }
    }

    [Serializable]
    public class ArenaHistoryResponse : ApiResponseBase
    {
        public ArenaHistoryResponse()
        {
        }

        /// <summary>
        /// The payload sits under the 'response' tag, inside the ApiResponseBase wrapper.
        /// </summary>
        [SerializeInfo("response", true)]
        public ArenaHistoryResponseData Value { get; set; }
    }

    public class ApiArenaJoinQueue : ApiBase
    {
        public ApiArenaJoinQueue(ArenaJoinQueueRequest request)
        {
            Request = request;

            Url = "arena/join_queue";
        }

        public ArenaJoinQueueRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<ArenaJoinQueueResponse>(bytes);
        }

        public ArenaJoinQueueResponse ApiResponse
        {
            get
            {
                return (ArenaJoinQueueResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
