// Stand-in for the game's chat server: chat/channel, chat/join_channel and chat/guild_channel hand out a
// channel on this server's WebSocket; a client joins with {"id":1,"friend_code","channel_id","hash"}, and each
// {"id":2,"msg":[message,name,hair,face,friend_code,type,receivers]} is relayed to the channel's members (to the
// receivers and the sender alone when it names receivers) as {"id":1,"params":[...,time]} and kept as history
// (a whisper or a feed is not: the game reads the history back as plain lines, never as feeds); a feed (a room's
// invitation, a posted room code) is printed on the console, as its addressees here are the server's own users.
// Joins and leaves send the members {"id":2,"params":[friend codes]} (in a lobby channel with the other users who
// are online); a joiner gets {"id":4,"params":[history]}.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using LANRIVEX.Api;
using Microsoft.AspNetCore.Http;
using ChatMessageType = LANRIVEX.Task.eCHAT_MESSAGE_TYPE;

namespace GameServer
{
    public partial class Server
    {
        const int JOIN_CHANNEL = 1;
        const int SEND_MESSAGE = 2;
        const int RECV_MESSAGE = 1;
        const int RECV_CHANNEL_MEMBERS = 2;
        const int RECV_ERROR = 3;
        const int RECV_HISTORY = 4;
        const int HISTORY_MAX = 50;
        const int ONLINE_SECONDS = 3 * 60;

        class ChatMember
        {
            public WebSocket Socket;
            public string FriendCode;
            public int ChannelId;
            public readonly SemaphoreSlim Sending = new SemaphoreSlim(1);
        }

        class ChatChannelState
        {
            public readonly List<ChatMember> Members = new List<ChatMember>();
            public readonly List<JsonArray> History = new List<JsonArray>();
        }

        readonly Dictionary<int, ChatChannelState> m_channels = new Dictionary<int, ChatChannelState>();
        readonly List<ChatMember> m_connections = new List<ChatMember>();

        ChatChannelState Channel(int id)
        {
            ChatChannelState channel;
            if (!m_channels.TryGetValue(id, out channel))
            {
                channel = new ChatChannelState();
                m_channels[id] = channel;
            }
            return channel;
        }

        ChatChannel ChannelAddress(int id)
        {
            return new ChatChannel { Host = "127.0.0.1", Port = Port, ChannelId = id };
        }

        /// <summary>The first lobby channel that has room.</summary>
        ApiResponseBase LobbyChannel(ApiRequest request)
        {
            for (int id = 1; id <= State.Int("chat_channel.id_max"); id++)
            {
                if (Channel(id).Members.Count < State.Int("chat_channel.user_max"))
                    return new ChatChannelResponse { Value = new ChatChannelResponseData { ChatChannel = ChannelAddress(id) } };
            }
            return Error(State.ErrorCode("channel_user_full"));
        }

        ApiResponseBase JoinChatChannel(ApiRequest request)
        {
            ChatJoinChannelRequest body = request.Read<ChatJoinChannelRequest>();
            if (body == null || body.ChannelId < 1 || body.ChannelId > State.Int("chat_channel.id_max"))
                return Error(State.ErrorCode("invalid_parameters"));
            if (Channel(body.ChannelId).Members.Count >= State.Int("chat_channel.user_max"))
                return Error(State.ErrorCode("channel_user_full"));
            return new ChatJoinChannelResponse { Value = new ChatJoinChannelResponseData { ChatChannel = ChannelAddress(body.ChannelId) } };
        }

        /// <summary>The guild's channel: its id is the guild id, above the lobby channels' ids.</summary>
        ApiResponseBase GuildChatChannel(ApiRequest request)
        {
            if (State.Player.GuildId == 0)
                return Error(State.ErrorCode("not_guild_member"));
            return new ChatGuildChannelResponse { Value = new ChatGuildChannelResponseData { ChatChannel = ChannelAddress(State.Player.GuildId) } };
        }

        async Task HandleChat(HttpContext context)
        {
            if (!context.WebSockets.IsWebSocketRequest)
            {
                context.Response.StatusCode = 400;
                return;
            }
            ChatMember member = new ChatMember { Socket = await context.WebSockets.AcceptWebSocketAsync() };
            lock (m_lock)
                m_connections.Add(member);
            byte[] buffer = new byte[16384];
            try
            {
                while (member.Socket.State == WebSocketState.Open)
                {
                    StringBuilder text = new StringBuilder();
                    WebSocketReceiveResult result;
                    do
                    {
                        result = await member.Socket.ReceiveAsync(buffer, CancellationToken.None);
                        text.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
                    }
                    while (!result.EndOfMessage);
                    if (result.MessageType == WebSocketMessageType.Close)
                        break;
                    if (result.MessageType == WebSocketMessageType.Text)
                        await OnChatMessage(member, JsonNode.Parse(text.ToString()) as JsonObject);
                }
            }
            catch (WebSocketException)
            {
            }
            Leave(member);
            lock (m_lock)
                m_connections.Remove(member);
            if (member.Socket.State == WebSocketState.Open || member.Socket.State == WebSocketState.CloseReceived)
                await member.Socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
        }

        async Task OnChatMessage(ChatMember member, JsonObject message)
        {
            List<(ChatMember, JsonObject)> sends = new List<(ChatMember, JsonObject)>();
            int id = message != null && message["id"] != null ? (int)message["id"] : 0;
            lock (m_lock)
            {
                Player player = State.Player;
                if (id == JOIN_CHANNEL)
                {
                    string hash = (string)message["hash"];
                    if (player == null || hash != WebRequestManager.SHA256(player.Password + player.Hashkey))
                    {
                        sends.Add((member, Packet(RECV_ERROR, new JsonArray(State.ErrorCode("authenticate_failed")))));
                    }
                    else
                    {
                        Leave(member);
                        member.FriendCode = (string)message["friend_code"];
                        member.ChannelId = (int)message["channel_id"];
                        ChatChannelState channel = Channel(member.ChannelId);
                        channel.Members.Add(member);
                        sends.Add((member, Packet(RECV_HISTORY, new JsonArray(channel.History.Select(entry => (JsonNode)entry.DeepClone()).ToArray()))));
                        sends.AddRange(MembersPackets(member.ChannelId));
                    }
                }
                else if (id == SEND_MESSAGE && member.ChannelId != 0 && message["msg"] is JsonArray)
                {
                    JsonArray entry = (JsonArray)message["msg"].DeepClone();
                    entry.Add(DateTimeOffset.UtcNow.ToUnixTimeSeconds());
                    JsonArray receivers = entry.Count > 6 ? entry[6] as JsonArray : null;
                    ChatChannelState channel = Channel(member.ChannelId);
                    bool whisper = receivers != null && receivers.Count > 0;
                    ChatMessageType type = (ChatMessageType)(int)entry[5];
                    bool feed = type == ChatMessageType.FEED || type == ChatMessageType.CHANNEL_FEED || type == ChatMessageType.GUILD_FEED;
                    if (!whisper && !feed)
                    {
                        channel.History.Add(entry);
                        if (channel.History.Count > HISTORY_MAX)
                            channel.History.RemoveAt(0);
                    }
                    if (feed)
                        Console.WriteLine("GameServer: " + (string)entry[1] + "'s feed to " + (whisper ? string.Join(", ", State.Users.Values.Where(u => receivers.Any(r => (string)r == u.FriendCode)).Select(u => u.Name)) : "the channel") + ": " + (string)entry[0]);
                    foreach (ChatMember to in channel.Members)
                    {
                        if (!whisper || to == member || receivers.Any(r => (string)r == to.FriendCode))
                            sends.Add((to, Packet(RECV_MESSAGE, (JsonArray)entry.DeepClone())));
                    }
                }
            }
            foreach ((ChatMember to, JsonObject packet) in sends)
                await Send(to, packet);
        }

        /// <summary>Drops every chat connection, so that stopping the server does not wait for them.</summary>
        void CloseChat()
        {
            lock (m_lock)
            {
                foreach (ChatMember member in m_connections)
                    member.Socket.Abort();
            }
        }

        void Leave(ChatMember member)
        {
            List<(ChatMember, JsonObject)> sends = new List<(ChatMember, JsonObject)>();
            lock (m_lock)
            {
                if (member.ChannelId == 0)
                    return;
                int channelId = member.ChannelId;
                Channel(channelId).Members.Remove(member);
                member.ChannelId = 0;
                sends.AddRange(MembersPackets(channelId));
            }
            foreach ((ChatMember to, JsonObject packet) in sends)
                _ = Send(to, packet);
        }

        /// <summary>
        /// The members: the connected ones, and in a lobby channel the others who are online (logged in within the
        /// minutes the game's whisper list counts as online) not connected.
        /// </summary>
        List<(ChatMember, JsonObject)> MembersPackets(int channelId)
        {
            ChatChannelState channel = Channel(channelId);
            List<string> codes = channel.Members.Select(m => m.FriendCode).ToList();
            if (channelId <= State.Int("chat_channel.id_max"))
                codes.AddRange(State.Users.Values.Where(u => u != State.Player && PlayerState.Now() - u.LastLoginAt < ONLINE_SECONDS && !channel.Members.Any(m => m.FriendCode == u.FriendCode)).Select(u => u.FriendCode).ToList());
            List<(ChatMember, JsonObject)> sends = new List<(ChatMember, JsonObject)>();
            foreach (ChatMember to in channel.Members)
                sends.Add((to, Packet(RECV_CHANNEL_MEMBERS, new JsonArray(codes.Select(code => (JsonNode)code).ToArray()))));
            return sends;
        }

        static JsonObject Packet(int id, JsonArray parameters)
        {
            return new JsonObject { ["id"] = id, ["params"] = parameters };
        }

        static async Task Send(ChatMember to, JsonObject packet)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(packet.ToJsonString());
            await to.Sending.WaitAsync();
            try
            {
                if (to.Socket.State == WebSocketState.Open)
                    await to.Socket.SendAsync(bytes, WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch (WebSocketException)
            {
            }
            finally
            {
                to.Sending.Release();
            }
        }
    }
}
