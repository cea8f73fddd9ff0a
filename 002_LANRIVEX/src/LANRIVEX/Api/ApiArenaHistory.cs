using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// Reads the player's arena history and total MVP counts from "arena/history"; it sends no body.
    /// </summary>
    public class ApiArenaHistory : ApiBase
    {
        public ApiArenaHistory()
        {
            Url = "arena/history";
        }

        public override byte[] Serialize()
        {
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<ArenaHistoryResponse>(bytes);
        }

        public ArenaHistoryResponse ApiResponse
        {
            get
            {
                return (ArenaHistoryResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
