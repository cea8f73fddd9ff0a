/*
 * Plain data carriers for chat events: a battle-tab chat line with sender and appearance codes, a
 * chat received from the battle server with its lane, the chat server's host, port and channel,
 * and the battle room to join.
 */
namespace LANRIVEX.Task
{
    /// <summary>
    /// チャットのバトルタブに出す1件 (ChatMessageID2.RECIEVEIN)
    /// </summary>
    public class BattleChatMessageArgument
    {
        public string friendCode;
        public string name;
        public uint hairCode;
        public uint faceCode;
        public string message;
        public uint time;
    }

    /// <summary>
    /// バトルサーバーから届いたチャット (GameMessageID2.FORM_COMMENT)。lane は送ったレーン
    /// </summary>
    public class ReceiveChatMessageArgument
    {
        public byte lane;
        public string message;
        public uint time;

        /// <summary>
        /// All three values are stored exactly as given; none is checked.
        /// </summary>
        public ReceiveChatMessageArgument(byte lane, string message, uint time)
        {
            this.lane = lane;
            this.message = message;
            this.time = time;
        }
    }

    /// <summary>
    /// chat/channel で受けたチャットサーバー
    /// </summary>
    public class ChatConnectionArgument
    {
        public string host;
        public int port;
        public uint channelId;

        /// <summary>
        /// The host, port and channel are stored without any validation.
        /// </summary>
        public ChatConnectionArgument(string host, int port, uint channelId)
        {
            this.host = host;
            this.port = port;
            this.channelId = channelId;
        }
    }

    /// <summary>
    /// バトルのルーム (ChatMessageID2.JOIN_CHATROOM)
    /// </summary>
    public class ChatJoinRoomArgument
    {
        public uint roomId;

        public ChatJoinRoomArgument(uint roomId)
        {
            this.roomId = roomId;
        }
    }
}
