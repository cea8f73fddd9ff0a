using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using GameServer;
using LANRIVEX;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;

/// <summary>Chat, friends and guilds, through the game's own tasks and models against the server stand-in.</summary>
[Collection("Engine")]
public class SocialTests
{
    const string LobbyLog = "pre_Pnl_ChatNew/Grp_lobbyChat/Grp_root/";
    const string LobbyTabs = LobbyLog + "Grp_tabs/pre_Grp_tabs(Clone)/";

    /// <summary>Another member of a chat channel: a plain WebSocket client of the chat server.</summary>
    sealed class OtherMember : IDisposable
    {
        readonly ClientWebSocket m_socket = new ClientWebSocket();
        public readonly ConcurrentQueue<JsonObject> Received = new ConcurrentQueue<JsonObject>();

        public OtherMember(GameFixture game, string friendCode, int channel)
        {
            m_socket.ConnectAsync(new Uri("ws://127.0.0.1:" + game.Server.Port + "/"), CancellationToken.None).Wait();
            Send(new JsonObject { ["id"] = 1, ["friend_code"] = friendCode, ["channel_id"] = channel, ["hash"] = C.passwordHash });
            new Thread(() =>
            {
                byte[] buffer = new byte[16384];
                try
                {
                    while (m_socket.State == WebSocketState.Open)
                    {
                        WebSocketReceiveResult result = m_socket.ReceiveAsync(buffer, CancellationToken.None).Result;
                        if (result.MessageType == WebSocketMessageType.Text)
                            Received.Enqueue((JsonObject)JsonNode.Parse(Encoding.UTF8.GetString(buffer, 0, result.Count)));
                    }
                }
                catch (AggregateException)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public void Send(JsonObject packet)
        {
            m_socket.SendAsync(Encoding.UTF8.GetBytes(packet.ToJsonString()), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
        }

        /// <summary>The texts of the chat messages received so far.</summary>
        public string[] Messages()
        {
            return Received.Where(p => (int)p["id"] == 1).Select(p => (string)p["params"][0]).ToArray();
        }

        public bool SawMember(string friendCode)
        {
            return Received.Any(p => (int)p["id"] == 2 && p["params"].AsArray().Any(code => (string)code == friendCode));
        }

        public void Dispose()
        {
            m_socket.Abort();
        }
    }

    /// <summary>
    /// The resident ChatTask as the boot adds it, the lobby's chat mode set and its channel connected,
    /// more than a second after the task was made (its first send, the join, would be refused before).
    /// </summary>
    static ChatTask StartLobbyChat(GameFixture game)
    {
        ChatTask chat = new ChatTask();
        G.taskScheduler.AddTask(ChatTask.g_theInstance = chat, 99);
        game.Wait(1100);
        G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_SetLobbyChatMode);
        G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_SetActiveChatLog, true);
        G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_ChatConnect);
        return chat;
    }

    static UserState Other(GameFixture game, string name)
    {
        return game.Server.State.Users.Values.First(user => user.Name == name);
    }

    static string[] LogTexts(string grid)
    {
        Transform log = G.g_uiCamera.transform.Find(LobbyLog + "Scr_log/" + grid);
        return log.GetComponentsInChildren<UILabel>().Where(l => l.name == "Lbl_message").Select(l => l.text).ToArray();
    }

    [Fact]
    public void LobbyChat_IsSentMaskedAndCutRelayedToTheChannelAndShownInTheLog()
    {
        using (GameFixture game = new GameFixture())
        using (OtherMember aria = new OtherMember(game, Other(game, "Aria").FriendCode, 1))
        {
            StartLobbyChat(game);
            Assert.True(game.Pump(() => aria.SawMember(game.Player.FriendCode)));
            game.Wait(1100);

            // The input keeps 20 characters; the NG words of the table are masked.
            GameFixture.Type(LobbyLog + "Inp_freeWord", "no cheat, no scam, badword forever");
            Assert.True(game.Pump(() => aria.Messages().Length == 1));
            Assert.Equal("no *****, no ****, b", aria.Messages()[0]);
            Assert.Equal(string.Empty, G.g_uiCamera.transform.Find(LobbyLog + "Inp_freeWord").GetComponent<UIInput>().value);

            // What the other member says comes back through the game's socket into the channel's log.
            aria.Send(new JsonObject { ["id"] = 2, ["msg"] = new JsonArray("hello", "Aria", 1, 1, Other(game, "Aria").FriendCode, (int)eCHAT_MESSAGE_TYPE.CHANNEL, new JsonArray()) });
            Assert.True(game.Pump(() => LogTexts("Grd_log_channel(Clone)").Contains("hello")));
            Assert.Contains("no *****, no ****, b", LogTexts("Grd_log_channel(Clone)"));
        }
    }

    [Fact]
    public void ChatSends_EmptyOnesAreDroppedAndAnotherWithinASecondIsRefused()
    {
        using (GameFixture game = new GameFixture())
        using (OtherMember aria = new OtherMember(game, Other(game, "Aria").FriendCode, 1))
        {
            StartLobbyChat(game);
            Assert.True(game.Pump(() => aria.SawMember(game.Player.FriendCode)));
            game.Wait(1100);

            // The empty one is not sent (else "one" would come within its second and be refused).
            GameFixture.Type(LobbyLog + "Inp_freeWord", "");
            GameFixture.Type(LobbyLog + "Inp_freeWord", "one");
            GameFixture.Type(LobbyLog + "Inp_freeWord", "two");
            game.Wait(1100);
            GameFixture.Type(LobbyLog + "Inp_freeWord", "three");
            Assert.True(game.Pump(() => aria.Messages().Length == 2));
            game.Wait(200);
            Assert.Equal(new[] { "one", "three" }, aria.Messages());
        }
    }

    [Fact]
    public void Whisper_WithoutTargetIsDroppedAndReachesOnlyTheFriendChosen()
    {
        using (GameFixture game = new GameFixture())
        using (OtherMember aria = new OtherMember(game, Other(game, "Aria").FriendCode, 1))
        using (OtherMember cleo = new OtherMember(game, Other(game, "Cleo").FriendCode, 1))
        {
            game.Player.Friends[Other(game, "Aria").FriendCode] = PlayerState.Now();
            StartLobbyChat(game);
            Assert.True(game.Pump(() => aria.SawMember(game.Player.FriendCode)));
            game.Wait(1100);

            GameFixture.Tap(LobbyTabs + "Tab_whisper");
            GameFixture.Type(LobbyLog + "Inp_freeWord", "psst");
            game.Wait(1100);
            Assert.Empty(aria.Messages());

            // The target list shows the friends online; choosing one names them on the tab.
            GameFixture.Tap(LobbyTabs + "Btn_playerSelect");
            const string Rows = "pre_Pnl_ChatPlayerSelect/Scr_players/Grd_players/";
            Assert.True(game.Pump(() => GameFixture.Find(Rows + "pre_Grp_playerSelectOneLine(Clone)") != null));
            Assert.Equal("Aria", GameFixture.Find(Rows + "pre_Grp_playerSelectOneLine(Clone)/Btn_select/Lbl_name").GetComponent<UILabel>().text);
            GameFixture.Tap(Rows + "pre_Grp_playerSelectOneLine(Clone)/Btn_select");
            Assert.Equal("Aria", GameFixture.Find(LobbyTabs + "Lbl_whisperTarget").GetComponent<UILabel>().text);

            GameFixture.Type(LobbyLog + "Inp_freeWord", "psst");
            Assert.True(game.Pump(() => aria.Messages().Length == 1));
            Assert.Equal("psst", aria.Messages()[0]);
            Assert.True(game.Pump(() => LogTexts("Grd_log_whisper(Clone)").Contains("psst")));
            Assert.Empty(cleo.Messages());
        }
    }

    [Fact]
    public void ChannelNumber_KeepsTheDigitsOfTheLastChannelAndTheCurrentOneIsNotJoinedAgain()
    {
        using (GameFixture game = new GameFixture())
        using (OtherMember aria = new OtherMember(game, Other(game, "Aria").FriendCode, 1))
        {
            StartLobbyChat(game);
            Assert.True(game.Pump(() => aria.SawMember(game.Player.FriendCode)));
            UIInput channel = GameFixture.Find(LobbyTabs + "Inp_channel").GetComponent<UIInput>();
            Assert.Equal("1", channel.value);
            game.Wait(1100);

            // The current channel: no request, so no leave and join the others would see.
            int memberLists = aria.Received.Count(p => (int)p["id"] == 2);
            GameFixture.Type(LobbyTabs + "Inp_channel", "1");
            game.Wait(500);
            Assert.Equal(memberLists, aria.Received.Count(p => (int)p["id"] == 2));

            // 999 channels: three digits are kept; channel 0 is refused and the field shows the channel again.
            GameFixture.Type(LobbyTabs + "Inp_channel", "12345");
            Assert.True(game.Pump(() => channel.value == "123" && aria.Received.Count(p => (int)p["id"] == 2) > memberLists));
            Assert.True(game.Pump(() => channel.defaultText == "123"));
            Assert.DoesNotContain(game.Player.FriendCode, aria.Received.Last(p => (int)p["id"] == 2)["params"].AsArray().Select(code => (string)code));
            GameFixture.Type(LobbyTabs + "Inp_channel", "0");
            Assert.Equal("123", channel.value);
        }
    }
}
