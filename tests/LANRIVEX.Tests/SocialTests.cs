/*
 * Chat, friend, block and guild features are driven here through the game's own tasks and NGUI
 * screens, with results checked both in the shown labels and in the server's state. Each test
 * makes a fresh GameFixture, brings up a screen or the chat task, then taps and types on objects
 * found by path under the UI camera. GameFixture.Pump repeats until a condition holds, which is
 * how each step waits for the server's reply. Chat tests add OtherMember sockets to the same chat
 * server, so they can see what the game sends and post lines into its channels.
 */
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
    /// <summary>
    /// Paths are relative to the UI camera's transform and passed to Transform.Find; a "(Clone)"
    /// segment matches an instantiated prefab. Banner is reused under the search, request and block
    /// panels.
    /// </summary>
    const string LobbyLog = "pre_Pnl_ChatNew/Grp_lobbyChat/Grp_root/";
    const string LobbyTabs = LobbyLog + "Grp_tabs/pre_Grp_tabs(Clone)/";
    const string FriendList = "pre_Pnl_CompanyTop/Grp_friend/pre_Grp_company_friendList(Clone)/";
    const string Search = "pre_Pnl_Friend_Search/";
    const string Requests = "pre_Pnl_Friend_ApplicationState/";
    const string Banner = "Scr_list/Grd_list/pre_Grp_friendOperationBanner(Clone)/";

    /// <summary>Another member of a chat channel: a plain WebSocket client of the chat server.</summary>
    sealed class OtherMember : IDisposable
    {
        /// <summary>
        /// One socket per member: it is connected in the constructor and aborted in Dispose.
        /// </summary>
        readonly ClientWebSocket m_socket = new ClientWebSocket();
        /// <summary>
        /// The background receive thread fills this queue while the test thread reads it with LINQ,
        /// so a concurrent queue is needed. Every text packet is kept, whatever its id.
        /// </summary>
        public readonly ConcurrentQueue<JsonObject> Received = new ConcurrentQueue<JsonObject>();

        /// <summary>
        /// Connects synchronously to the chat server on loopback at the fixture's port, then joins
        /// the channel. A failed connect surfaces from the constructor as an AggregateException,
        /// because of the Wait.
        /// </summary>
        public OtherMember(GameFixture game, string friendCode, int channel)
        {
            m_socket.ConnectAsync(new Uri("ws://127.0.0.1:" + game.Server.Port + "/"), CancellationToken.None).Wait();
            // Packet id 1 sent by a client is the join: the member's friend code, the channel
            // number and C.passwordHash.
            Send(new JsonObject { ["id"] = 1, ["friend_code"] = friendCode, ["channel_id"] = channel, ["hash"] = C.passwordHash });
            // A background thread, so a reader still blocked in ReceiveAsync does not keep the
            // test process alive.
            new Thread(() =>
            {
                byte[] buffer = new byte[16384];
                try
                {
                    // The loop ends once the socket leaves the Open state, as after Dispose.
                    while (m_socket.State == WebSocketState.Open)
                    {
                        // The read blocks through Result. When Abort ends the socket, the pending
                        // read fails with an AggregateException, which the empty catch turns into
                        // a quiet end of the thread.
                        WebSocketReceiveResult result = m_socket.ReceiveAsync(buffer, CancellationToken.None).Result;
                        // Each text read is parsed on its own as one JSON object; binary and close
                        // frames are skipped.
                        if (result.MessageType == WebSocketMessageType.Text)
                            Received.Enqueue((JsonObject)JsonNode.Parse(Encoding.UTF8.GetString(buffer, 0, result.Count)));
                    }
                }
                catch (AggregateException)
                {
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The Wait blocks the caller until the send completes.
        /// </summary>
        public void Send(JsonObject packet)
        {
            m_socket.SendAsync(Encoding.UTF8.GetBytes(packet.ToJsonString()), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
        }

        /// <summary>The texts of the chat messages received so far.</summary>
        public string[] Messages()
        {
            // On the receiving side, id 1 packets are chat lines whose text is the first element
            // of "params". The array is a snapshot of the lines received so far.
            return Received.Where(p => (int)p["id"] == 1).Select(p => (string)p["params"][0]).ToArray();
        }

        /// <summary>
        /// Id 2 packets carry the channel's member friend codes in "params". This is true if any
        /// list ever named the code, even if a later list dropped it; the tests that need the
        /// current list read the last one instead.
        /// </summary>
        public bool SawMember(string friendCode)
        {
            return Received.Any(p => (int)p["id"] == 2 && p["params"].AsArray().Any(code => (string)code == friendCode));
        }

        public void Dispose()
        {
            // Abort ends the socket without a close handshake. The server then sees this member
            // leave, and the receive thread ends.
            m_socket.Abort();
        }
    }

    /// <summary>
    /// The resident ChatTask as the boot adds it, the lobby's chat mode set and its channel connected,
    /// more than a second after the task was made (its first send, the join, would be refused before).
    /// </summary>
    static ChatTask StartLobbyChat(GameFixture game)
    {
        // Registering the task as ChatTask.g_theInstance and adding it with priority 99 mirrors
        // the boot. The 1100 ms wait keeps the join clear of the one-second gap between sends.
        ChatTask chat = new ChatTask();
        G.taskScheduler.AddTask(ChatTask.g_theInstance = chat, 99);
        GameFixture.Wait(1100);
        // The mode and the active log are set before the connect message, so the join goes out
        // with the lobby set up and the channel's lines have a log to land in.
        G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_SetLobbyChatMode);
        G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_SetActiveChatLog, true);
        G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_ChatConnect);
        return chat;
    }

    static UserState Other(GameFixture game, string name)
    {
        // Finds the server user by display name. First throws if no user has that name.
        return game.Server.State.Users.Values.First(user => user.Name == name);
    }

    /// <summary>The fellows screen as the footer opens it, its friend tab read from the server.</summary>
    static void OpenFellows(GameFixture game)
    {
        // The CompanyTask opens the fellows screen. The pump waits for both the friend model to
        // list Aria's received request and the friend list to be active. The later request tests
        // rely on that request being present.
        G.taskScheduler.AddTask(new CompanyTask());
        string aria = Other(game, "Aria").FriendCode;
        GameFixture.Pump(() => G.FriendModel.ApprovalFriends.Value.Any(friend => friend.FriendCode == aria) && Find(FriendList) != null);
    }

    /// <summary>The active object at the path below the UI root (null: none).</summary>
    static GameObject Find(string path)
    {
        // Transform.Find returns null for a missing path. An object that exists but is inactive in
        // the hierarchy is also reported as null, so Pump conditions wait until it is shown.
        Transform found = G.g_uiCamera.transform.Find(path);
        return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
    }

    static string Text(string path)
    {
        // Throws a NullReferenceException if the object is missing or inactive, so call it only
        // after a Find check or a pump.
        return Find(path).GetComponent<UILabel>().text;
    }

    static string[] LogTexts(string grid)
    {
        // The log grid is looked up without the active check, so it must exist.
        // GetComponentsInChildren without includeInactive returns only active labels, so only
        // lines that are shown are read, in hierarchy order.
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
            // A member list naming the player proves the game has joined channel 1. The wait after
            // it keeps the first send out of the one-second refusal.
            GameFixture.Pump(() => aria.SawMember(game.Player.FriendCode));
            GameFixture.Wait(1100);
            // Outside the town (no QuestTask) a refresh of the members' looks throws nothing.
            G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_UpdateExterior);

            // The input keeps 20 characters; the NG words of the table are masked.
            GameFixture.Type(LobbyLog + "Inp_freeWord", "no cheat, no scam, badword forever");
            // The whole string is typed at once; the relay to Aria shows what the game actually
            // sent.
            GameFixture.Pump(() => aria.Messages().Length == 1);
            // The expected text is exactly 20 characters: 3 + 5 + 2 + 3 + 4 + 2 + 1. The last word
            // is cut to "b", so its masking is not seen here.
            Assert.Equal("no *****, no ****, b", aria.Messages()[0]);
            // After a send the input is cleared.
            Assert.Equal(string.Empty, G.g_uiCamera.transform.Find(LobbyLog + "Inp_freeWord").GetComponent<UIInput>().value);

            // What the other member says comes back through the game's socket into the channel's log.
            aria.Send(new JsonObject { ["id"] = 2, ["msg"] = new JsonArray("hello", "Aria", 1, 1, Other(game, "Aria").FriendCode, (int)eCHAT_MESSAGE_TYPE.CHANNEL, new JsonArray()) });
            GameFixture.Pump(() => LogTexts("Grd_log_channel(Clone)").Contains("hello"));
            // The player's own line shows in the same channel log as the line received from Aria.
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
            GameFixture.Pump(() => aria.SawMember(game.Player.FriendCode));
            GameFixture.Wait(1100);

            // The empty one is not sent (else "one" would come within its second and be refused).
            GameFixture.Type(LobbyLog + "Inp_freeWord", "");
            GameFixture.Type(LobbyLog + "Inp_freeWord", "one");
            // "two" comes within a second of "one", so it is refused. The wait that follows lets
            // "three" through.
            GameFixture.Type(LobbyLog + "Inp_freeWord", "two");
            GameFixture.Wait(1100);
            GameFixture.Type(LobbyLog + "Inp_freeWord", "three");
            GameFixture.Pump(() => aria.Messages().Length == 2);
            // The extra 200 ms gives a refused message time to arrive if it had been sent, so the
            // equality check sees any stray line.
            GameFixture.Wait(200);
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
            // The friendship is stored only on the server side; the game's friend model reads it
            // when the chat asks for targets.
            game.Player.Friends[Other(game, "Aria").FriendCode] = PlayerState.Now();
            // Five minutes after the login: Aria, who logs in with the player, is still online.
            Other(game, "Aria").LastLoginAt = game.Player.LastLoginAt -= 300;
            StartLobbyChat(game);
            GameFixture.Pump(() => aria.SawMember(game.Player.FriendCode));
            GameFixture.Wait(1100);

            GameFixture.Tap(LobbyTabs + "Tab_whisper");
            // With the whisper tab chosen but no target, the line is dropped. The one-second wait
            // both proves nothing arrives and keeps the next send clear of the gap.
            GameFixture.Type(LobbyLog + "Inp_freeWord", "psst");
            GameFixture.Wait(1100);
            Assert.Empty(aria.Messages());

            // The target list shows the friends online; choosing one names them on the tab.
            GameFixture.Tap(LobbyTabs + "Btn_playerSelect");
            const string Rows = "pre_Pnl_ChatPlayerSelect/Scr_players/Grd_players/";
            // Only online friends are listed as targets. Cleo is in the channel but is not a
            // friend, so Aria's row is the only one.
            GameFixture.Pump(() => Find(Rows + "pre_Grp_playerSelectOneLine(Clone)") != null);
            Assert.Equal("Aria", Find(Rows + "pre_Grp_playerSelectOneLine(Clone)/Btn_select/Lbl_name").GetComponent<UILabel>().text);
            GameFixture.Tap(Rows + "pre_Grp_playerSelectOneLine(Clone)/Btn_select");
            Assert.Equal("Aria", Find(LobbyTabs + "Lbl_whisperTarget").GetComponent<UILabel>().text);

            GameFixture.Type(LobbyLog + "Inp_freeWord", "psst");
            GameFixture.Pump(() => aria.Messages().Length == 1);
            Assert.Equal("psst", aria.Messages()[0]);
            GameFixture.Pump(() => LogTexts("Grd_log_whisper(Clone)").Contains("psst"));
            // A whisper goes only to its target: Cleo, in the same channel, receives nothing.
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
            GameFixture.Pump(() => aria.SawMember(game.Player.FriendCode));
            // The channel field shows the joined channel, "1".
            UIInput channel = Find(LobbyTabs + "Inp_channel").GetComponent<UIInput>();
            Assert.Equal("1", channel.value);
            GameFixture.Wait(1100);

            // The current channel: no request, so no leave and join the others would see.
            int memberLists = aria.Received.Count(p => (int)p["id"] == 2);
            GameFixture.Type(LobbyTabs + "Inp_channel", "1");
            // 500 ms for an unwanted list to arrive, had a request been made.
            GameFixture.Wait(500);
            Assert.Equal(memberLists, aria.Received.Count(p => (int)p["id"] == 2));

            // 999 channels: three digits are kept; channel 0 is refused and the field shows the channel again.
            GameFixture.Type(LobbyTabs + "Inp_channel", "12345");
            GameFixture.Pump(() => channel.value == "123" && aria.Received.Count(p => (int)p["id"] == 2) > memberLists);
            // The field's placeholder follows the new channel too.
            GameFixture.Pump(() => channel.defaultText == "123");
            // The last list for channel 1 no longer names the player.
            Assert.DoesNotContain(game.Player.FriendCode, aria.Received.Last(p => (int)p["id"] == 2)["params"].AsArray().Select(code => (string)code));
            GameFixture.Type(LobbyTabs + "Inp_channel", "0");
            // Checked at once, with no pump: after typing "0" the value is put back to the current
            // channel, 123.
            Assert.Equal("123", channel.value);
        }
    }

    [Fact]
    public void ChannelChange_ShowsTheNewChannelsLinesOnceAndNoneOfTheOld()
    {
        using (GameFixture game = new GameFixture())
        using (OtherMember aria = new OtherMember(game, Other(game, "Aria").FriendCode, 1))
        using (OtherMember cleo = new OtherMember(game, Other(game, "Cleo").FriendCode, 2))
        {
            // Both lines are posted before the game joins, so they only reach it as channel
            // history given on join.
            aria.Send(new JsonObject { ["id"] = 2, ["msg"] = new JsonArray("one", "Aria", 1, 1, Other(game, "Aria").FriendCode, (int)eCHAT_MESSAGE_TYPE.CHANNEL, new JsonArray()) });
            cleo.Send(new JsonObject { ["id"] = 2, ["msg"] = new JsonArray("two", "Cleo", 1, 1, Other(game, "Cleo").FriendCode, (int)eCHAT_MESSAGE_TYPE.CHANNEL, new JsonArray()) });
            StartLobbyChat(game);
            // The game starts in channel 1, so its history line "one" is shown.
            GameFixture.Pump(() => LogTexts("Grd_log_channel(Clone)").Contains("one"));
            GameFixture.Wait(1100);

            GameFixture.Type(LobbyTabs + "Inp_channel", "2");
            GameFixture.Pump(() => LogTexts("Grd_log_channel(Clone)").Contains("two"));
            // Past the 10 s after which a close taken for a lost connection would have it join again.
            GameFixture.Frames(400);
            GameFixture.Wait(500);
            // Exactly one line: "one" from channel 1 was cleared on the switch, and channel 2's
            // history was not added twice, even after the reconnect window.
            Assert.Equal(new[] { "two" }, LogTexts("Grd_log_channel(Clone)"));
        }
    }

    [Fact]
    public void ChannelHistory_WithAnArenaRankFeedSentBeforeTheJoin_ShowsTheLinesAfterIt()
    {
        using (GameFixture game = new GameFixture())
        using (OtherMember aria = new OtherMember(game, Other(game, "Aria").FriendCode, 1))
        {
            // The feed as the arena's rate result builds it, then a line: both before the player joins.
            aria.Send((JsonObject)JsonNode.Parse(new FeedArgument("Aria", new ArenaFeedParameters(21)).ToJson()));
            aria.Send(new JsonObject { ["id"] = 2, ["msg"] = new JsonArray("one", "Aria", 1, 1, Other(game, "Aria").FriendCode, (int)eCHAT_MESSAGE_TYPE.CHANNEL, new JsonArray()) });
            // The server echoes Aria's own line back to her. Waiting for the echo orders both
            // packets before the game's join.
            GameFixture.Pump(() => aria.Messages().Contains("one"));
            StartLobbyChat(game);
            // The history line after the feed still reaches the log, so the feed does not stop the
            // rest of the history.
            GameFixture.Pump(() => LogTexts("Grd_log_channel(Clone)").Contains("one"));
        }
    }

    [Fact]
    public void GuildChat_IsJoinedByAMember_AndLeftWhenTheChatTaskIsReleased()
    {
        using (GameFixture game = new GameFixture())
        {
            // Any seeded guild will do; the player is added on the server and the client's guild
            // id is set to match.
            GuildState guild = game.Server.State.Guilds.Values.First();
            game.Server.State.Join(guild, game.Player.FriendCode);
            G.UserInfo.GuildID = guild.Id;
            // The guild's owner connects with the guild id as the channel number, so guild chat
            // runs on the same chat server as the lobby.
            using (OtherMember owner = new OtherMember(game, guild.OwnerFriendCode, guild.Id))
            {
                ChatTask chat = StartLobbyChat(game);
                G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_GuildChatConnect);
                GameFixture.Pump(() => owner.SawMember(game.Player.FriendCode));
                // Releasing the task must leave the guild channel. The pump waits for a member
                // list without the player, not just for some list.
                G.taskScheduler.ReleaseTask(chat);
                GameFixture.Pump(() => !owner.Received.Last(p => (int)p["id"] == 2)["params"].AsArray().Any(code => (string)code == game.Player.FriendCode));
            }
        }
    }

    [Fact]
    public void FriendRequest_FromANameSearch_AndTheApprovalOfOneReceived()
    {
        using (GameFixture game = new GameFixture())
        {
            // AddDialogs records the modal dialogs shown, so their texts can be compared with the
            // game's string table.
            GameFixture.Dialogs dialogs = game.AddDialogs();
            OpenFellows(game);
            string aria = Other(game, "Aria").FriendCode;
            string bram = Other(game, "Bram").FriendCode;

            GameFixture.Tap(FriendList + "Btn_search");
            // A partial name, "bra", finds Bram.
            GameFixture.Type(Search + "Grp_byName/Inp_name", "bra");
            GameFixture.Tap(Search + "Grp_byName/Btn_search");
            GameFixture.Pump(() => Find(Search + "Grp_byName/" + Banner + "Lbl_name") != null);
            Assert.Equal("Bram", Text(Search + "Grp_byName/" + Banner + "Lbl_name"));
            GameFixture.Tap(Search + "Grp_byName/" + Banner + "Btn_request");
            GameFixture.Pump(() => G.FriendModel.IsApplying(bram));
            // The request is checked both in the client model and in the server's record of
            // requests sent.
            Assert.True(game.Player.RequestsSent.ContainsKey(bram));
            // Once the request is made, the banner's request button is disabled, so it cannot be
            // sent twice.
            GameFixture.Pump(() => !Find(Search + "Grp_byName/" + Banner + "Btn_request").GetComponent<UIButton>().isEnabled);

            GameFixture.Tap(Search + "Btn_close");
            GameFixture.Wait(300);
            // After the close, 300 ms lets the panel fade; it stays active at alpha 0, so Find
            // still returns it.
            Assert.Equal(0f, Find(Search).GetComponent<UIPanel>().alpha);
            // Aria's request is the one OpenFellows waited for.
            GameFixture.Tap(FriendList + "Btn_requests");
            Assert.Equal("Aria", Text(Requests + "Grp_received/" + Banner + "Lbl_name"));
            GameFixture.Tap(Requests + "Grp_received/" + Banner + "Btn_approve");
            // Approving makes Aria a friend on the server and shows the approval dialog, looked up
            // by its string id.
            GameFixture.Pump(() => game.Player.Friends.ContainsKey(aria) && dialogs.Shown.Any(dialog => dialog.text == G.stringsParamHolder.Param<string>(393917, 1)));
            GameFixture.Pump(() => Find(FriendList + "Scr_list/Grd_list/pre_Grp_friendBanner(Clone)") != null);
            Assert.Equal("Aria", Text(FriendList + "Scr_list/Grd_list/pre_Grp_friendBanner(Clone)/Lbl_name"));
            // The count label reads "1" and the approval list is emptied.
            Assert.Equal("1", Text(FriendList + "Lbl_friendCount"));
            Assert.Empty(G.FriendModel.ApprovalFriends.Value);
        }
    }

    [Fact]
    public void FriendRequestReceived_IsDeclined_AndTheDeclineIsConfirmed()
    {
        using (GameFixture game = new GameFixture())
        {
            GameFixture.Dialogs dialogs = game.AddDialogs();
            OpenFellows(game);
            GameFixture.Tap(FriendList + "Btn_requests");
            GameFixture.Tap(Requests + "Grp_received/" + Banner + "Btn_decline");
            // Declining shows its own confirmation text and clears the request on both the server
            // and the client.
            GameFixture.Pump(() => dialogs.Shown.Any(dialog => dialog.text == G.stringsParamHolder.Param<string>(393919, 1)));
            Assert.Empty(game.Player.RequestsReceived);
            Assert.Empty(G.FriendModel.ApprovalFriends.Value);
        }
    }

    [Fact]
    public void FriendSearch_EmptyAsksForTheNameOrCode_AndARequestToOneWhoAskedMakesFriends()
    {
        using (GameFixture game = new GameFixture())
        {
            GameFixture.Dialogs dialogs = game.AddDialogs();
            OpenFellows(game);
            string aria = Other(game, "Aria").FriendCode;

            GameFixture.Tap(FriendList + "Btn_search");
            // Searching with an empty name shows a dialog asking for one; the code tab has its own
            // message.
            GameFixture.Tap(Search + "Grp_byName/Btn_search");
            Assert.Equal(G.stringsParamHolder.Param<string>(66248, 1), dialogs.Shown.Last().text);
            GameFixture.Tap(Search + "Grp_tabs/Tgl_code");
            GameFixture.Tap(Search + "Grp_byCode/Btn_search");
            Assert.Equal(G.stringsParamHolder.Param<string>(66249, 1), dialogs.Shown.Last().text);

            GameFixture.Type(Search + "Grp_byCode/Inp_code", aria);
            GameFixture.Tap(Search + "Grp_byCode/Btn_search");
            GameFixture.Pump(() => Find(Search + "Grp_byCode/" + Banner + "Btn_request") != null);
            GameFixture.Tap(Search + "Grp_byCode/" + Banner + "Btn_request");
            // Aria had already asked the player, so a request to her makes them friends at once:
            // nothing is left pending on either side.
            GameFixture.Pump(() => G.FriendModel.IsFriend(aria));
            Assert.Empty(G.FriendModel.ApprovalFriends.Value);
            Assert.False(G.FriendModel.IsApplying(aria));
            Assert.True(game.Player.Friends.ContainsKey(aria));
        }
    }

    [Fact]
    public void Block_FromAFriendsProfile_AndUnblock_FromTheBlockList()
    {
        using (GameFixture game = new GameFixture())
        {
            GameFixture.Dialogs dialogs = game.AddDialogs();
            string cleo = Other(game, "Cleo").FriendCode;
            // Cleo becomes a friend on the server before the screen opens, so her banner is in the
            // list it loads.
            game.Player.Friends[cleo] = PlayerState.Now();
            OpenFellows(game);
            const string Friend = FriendList + "Scr_list/Grd_list/pre_Grp_friendBanner(Clone)";
            GameFixture.Pump(() => Find(Friend) != null);
            GameFixture.Tap(Friend);
            GameFixture.Pump(() => Find("pre_Pnl_OtherProfileDialog/Lbl_name") != null);
            Assert.Equal("Cleo", Text("pre_Pnl_OtherProfileDialog/Lbl_name"));
            // Block is tapped on her profile, reached from her banner.
            GameFixture.Tap("pre_Pnl_OtherProfileDialog/Btn_block");
            GameFixture.Pump(() => game.Player.Blocks.Contains(cleo));
            // After the block, the button is disabled.
            GameFixture.Pump(() => !Find("pre_Pnl_OtherProfileDialog/Btn_block").GetComponent<UIButton>().isEnabled);
            Assert.True(G.BlockListModel.IsBlockUser(cleo));
            // Blocking also ends the friendship on the server.
            Assert.False(game.Player.Friends.ContainsKey(cleo));

            const string BlockList = "pre_Pnl_CompanyTop/Grp_block/pre_Grp_company_block(Clone)/";
            GameFixture.Tap("pre_Pnl_CompanyTop/Grp_tabs/Tgl_blockList");
            GameFixture.Pump(() => Find(BlockList + Banner + "Btn_unblock") != null);
            Assert.Equal("Cleo", Text(BlockList + Banner + "Lbl_name"));
            Assert.Equal("1", Text(BlockList + "Lbl_blockCount"));
            // Unblocking first asks for confirmation. Only OK sends it; the result dialog follows.
            GameFixture.Tap(BlockList + Banner + "Btn_unblock");
            Assert.Equal(G.stringsParamHolder.Param<string>(394220, 1), dialogs.Shown.Last().text);
            dialogs.Tap(LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.ok);
            GameFixture.Pump(() => dialogs.Shown.Last().text == G.stringsParamHolder.Param<string>(394221, 1));
            Assert.Empty(game.Player.Blocks);
            // Both the server's list and the count label end empty.
            Assert.Equal("0", Text(BlockList + "Lbl_blockCount"));
        }
    }

    /// <summary>Calls a GuildApi request and pumps until its callback or error; returns the error code (0: none).</summary>
    static int CallGuildApi(GameFixture game, Action<Action, Action<int>> request)
    {
        // Either callback sets done, so the pump ends on success or on an error. Because an error
        // reported with code 0 would read as none, the caller cannot tell it from success.
        bool done = false;
        int error = 0;
        request(() => done = true, code => { error = code; done = true; });
        GameFixture.Pump(() => done);
        return error;
    }

    [Fact]
    public void Guild_IsCreatedWithThePlayerAsOwnerAndFoundByItsName()
    {
        using (GameFixture game = new GameFixture())
        {
            GuildApi api = new GuildApi();
            LANRIVEX.Api.Guild created = null;
            // The success callback stores the guild before calling done; the error action is
            // passed straight through.
            Assert.Equal(0, CallGuildApi(game, (done, error) => api.RequestCreateGuild("Lanterns", guild => { created = guild; done(); }, error, LANRIVEX.Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED)));
            Assert.Equal(game.Player.FriendCode, created.OwnerFriendCode);
            Assert.Equal(game.Player.FriendCode, created.Members.Single().FriendCode);
            // Creating a guild makes the player its owner and only member, and sets the player's
            // guild id on the server.
            Assert.Equal(created.Id, game.Player.GuildId);

            System.Collections.Generic.List<LANRIVEX.Api.GuildSummary> found = null;
            // No error action is given here, so the returned code is not checked. Both filters are
            // -1, which the search test below treats as unchosen.
            CallGuildApi(game, (done, error) => api.RequestSearchGuild("lant", -1, -1, guilds => { found = guilds; done(); }, LANRIVEX.Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED));
            // "lant" finds "Lanterns" whatever the letter case, and it is the only result.
            Assert.Equal(new[] { "Lanterns" }, found.Select(guild => guild.Name));
        }
    }

    [Fact]
    public void GuildSearch_SendsItsFiltersOnlyWithoutAName_AndAGuildAnyoneMayJoinIsJoinedFromIt()
    {
        using (GameFixture game = new GameFixture())
        {
            OpenFellows(game);
            const string Guild = "pre_Pnl_CompanyTop/Grp_guild/pre_Grp_company_guild(Clone)/";
            const string Search = "pre_Pnl_GuildSearch/";
            const string Found = Search + "Scr_list/Grd_list/pre_Grp_guild_banner(Clone)/";
            GameFixture.Tap("pre_Pnl_CompanyTop/Grp_tabs/Tgl_guild");
            // The recommended guilds load first; the search panel is opened from the guild tab.
            GameFixture.Pump(() => Find(Guild + "Scr_list/Grd_list/pre_Grp_guild_banner(Clone)") != null);
            GameFixture.Tap(Guild + "Btn_search");

            // Without a name: the initiation chosen ("approval") is sent, the recruitment left unchosen (-1) is not.
            Find(Search + "Pop_initiation").GetComponent<UIPopupList>().value = "承認制";
            GameFixture.Tap(Search + "Btn_search");
            GameFixture.Pump(() => Find(Found + "Lbl_name") != null);
            // With no name given, the filter chosen narrows the result to Ironhold.
            Assert.Equal(new[] { "Ironhold" }, Names(Search));

            // With a name the filters are not sent: the guild anyone may join is found by it.
            GameFixture.Type(Search + "Inp_guildName", "star");
            GameFixture.Tap(Search + "Btn_search");
            GameFixture.Pump(() => Names(Search).SequenceEqual(new[] { "Starfall" }));

            GameFixture.Tap(Found + "Btn_detail");
            GameFixture.Pump(() => Find("pre_Pnl_GuildOtherGuild/Btn_apply") != null);
            GameFixture.Tap("pre_Pnl_GuildOtherGuild/Btn_apply");
            // Applying to a guild anyone may join makes the player a member at once, on the client
            // and on the server.
            GameFixture.Pump(() => G.UserInfo.IsGuild);
            Assert.Equal(game.Server.State.Guilds.Values.Single(guild => guild.Name == "Starfall").Id, G.UserInfo.GuildID);
            Assert.Contains(game.Player.FriendCode, game.Server.State.Guilds[G.UserInfo.GuildID].Members);
            GameFixture.Pump(() => Find(Guild + "Grp_myGuild/Lbl_name") != null);
            Assert.Equal("Starfall", Text(Guild + "Grp_myGuild/Lbl_name"));
        }
    }

    const string GuildTab = "pre_Pnl_CompanyTop/Grp_guild/pre_Grp_company_guild(Clone)/";
    /// <summary>
    /// The rows of the owner's user grid. Indexed forms such as "[1]" are only passed to
    /// GameFixture.Tap; Find gets the plain path, which matches the first row.
    /// </summary>
    const string GuildUser = GuildTab + "Grp_master/Grd_users/pre_Grp_guild_user(Clone)";

    /// <summary>The fellows screen turned to its guild tab, the recommended guilds shown.</summary>
    static void OpenGuildTab(GameFixture game)
    {
        // Builds on OpenFellows, then waits for the guild tab's recommended banners.
        OpenFellows(game);
        GameFixture.Tap("pre_Pnl_CompanyTop/Grp_tabs/Tgl_guild");
        GameFixture.Pump(() => Find(GuildTab + "Scr_list/Grd_list/pre_Grp_guild_banner(Clone)") != null);
    }

    [Fact]
    public void GuildTab_CreatesAGuild_AnEmptyNameRefused_AndItsOwnerChangesItsInformation()
    {
        using (GameFixture game = new GameFixture())
        {
            GameFixture.Dialogs dialogs = game.AddDialogs();
            OpenGuildTab(game);
            GameFixture.Tap(GuildTab + "Grp_create/Btn_create");
            // An empty name is refused with a dialog, and no guild is made.
            GameFixture.Pump(() => dialogs.Shown.Count == 1);
            Assert.Equal("Enter a guild name.", dialogs.Shown[0].text);
            Assert.False(G.UserInfo.IsGuild);

            GameFixture.Type(GuildTab + "Grp_create/Inp_guildName", "Lanterns of the North");
            GameFixture.Tap(GuildTab + "Grp_create/Btn_create");
            // The status button belongs to the owner's view, so its presence shows the player owns
            // the new guild.
            GameFixture.Pump(() => Find(GuildTab + "Grp_master/Btn_status") != null);
            // The name shown is cut to 10 characters: "Lanterns" (8), a space (9) and "o" (10).
            Assert.Equal("Lanterns o", Text(GuildTab + "Grp_myGuild/Lbl_name"));
            Assert.Equal(game.Player.Name, Text(GuildTab + "Grp_member/Lbl_owner"));
            Assert.Equal(game.Player.FriendCode, game.Server.State.Guilds[G.UserInfo.GuildID].OwnerFriendCode);

            GameFixture.Type(GuildTab + "Grp_master/Inp_information", "Quests at nine");
            GameFixture.Tap(GuildTab + "Grp_master/Btn_status");
            // Saving the information with the status button updates both the shown label and the
            // server's guild.
            GameFixture.Pump(() => Text(GuildTab + "Grp_member/Lbl_information") == "Quests at nine");
            Assert.Equal("Quests at nine", game.Server.State.Guilds[G.UserInfo.GuildID].Information);
        }
    }

    [Fact]
    public void GuildInvitation_IsAcceptedFromTheInvitingGuild_ThenTheGuildIsLeft()
    {
        using (GameFixture game = new GameFixture())
        {
            OpenGuildTab(game);
            // The second recommended banner is a guild that has invited the player, so its detail
            // offers an accept button.
            GameFixture.Tap(GuildTab + "Scr_list/Grd_list/pre_Grp_guild_banner(Clone)[1]/Btn_detail");
            GameFixture.Pump(() => Find("pre_Pnl_GuildOtherGuild/Btn_accept") != null);
            GameFixture.Tap("pre_Pnl_GuildOtherGuild/Btn_accept");
            GameFixture.Pump(() => Find(GuildTab + "Grp_member/Btn_leave") != null);
            Assert.Equal("Ironhold", Text(GuildTab + "Grp_myGuild/Lbl_name"));
            Assert.Contains(game.Player.FriendCode, game.Server.State.Guilds[G.UserInfo.GuildID].Members);

            GameFixture.Tap(GuildTab + "Grp_member/Btn_leave");
            // After leaving, the create panel returns and the player's guild id is 0 on the
            // server.
            GameFixture.Pump(() => Find(GuildTab + "Grp_create/Btn_create") != null);
            Assert.Equal(0, game.Player.GuildId);
            Assert.False(G.UserInfo.IsGuild);
        }
    }

    [Fact]
    public void GuildOwner_InvitesAndCancels_AcceptsAnApplicant_AndHandsTheOwnershipOver()
    {
        using (GameFixture game = new GameFixture())
        {
            string aria = Other(game, "Aria").FriendCode;
            game.Player.Friends[aria] = PlayerState.Now();
            OpenGuildTab(game);
            GameFixture.Type(GuildTab + "Grp_create/Inp_guildName", "Lanterns");
            GameFixture.Tap(GuildTab + "Grp_create/Btn_create");
            // The grid lists Aria twice once the guild exists: as applicant and as friend.
            GameFixture.Pump(() => UserNames().Length == 2);
            // Aria, a friend without a guild, has applied to the new guild: she is listed as applicant and as friend.
            Assert.Equal(new[] { "Aria", "Aria" }, UserNames());
            // Button 0 on the friend row invites, and a second tap cancels the invitation. The
            // state labels and the server's invitations follow each tap.
            GameFixture.Tap(GuildUser + "[1]/Btn_0");
            GameFixture.Pump(() => UserNames("Lbl_state").SequenceEqual(new[] { "Applicant", "Invited" }));
            Assert.True(game.Server.State.Guilds[G.UserInfo.GuildID].Invitations.ContainsKey(aria));
            GameFixture.Tap(GuildUser + "[1]/Btn_0");
            GameFixture.Pump(() => UserNames("Lbl_state").SequenceEqual(new[] { "Applicant", "Friend" }));
            Assert.Empty(game.Server.State.Guilds[G.UserInfo.GuildID].Invitations);

            // Button 0 on the applicant row accepts her. Her friend row goes away, and she is
            // added after the owner in Members.
            GameFixture.Tap(GuildUser + "[0]/Btn_0");
            GameFixture.Pump(() => UserNames("Lbl_state").SequenceEqual(new[] { "Member" }));
            Assert.Equal(new[] { game.Player.FriendCode, aria }, game.Server.State.Guilds[G.UserInfo.GuildID].Members);
            // Button 1 on her member row hands over the guild. The owner's view closes and the
            // member view, with its leave button, is shown.
            GameFixture.Tap(GuildUser + "/Btn_1");
            GameFixture.Pump(() => Find(GuildTab + "Grp_master") == null && Find(GuildTab + "Grp_member/Btn_leave") != null);
            Assert.Equal(aria, game.Server.State.Guilds[G.UserInfo.GuildID].OwnerFriendCode);
            Assert.Equal("Aria", Text(GuildTab + "Grp_member/Lbl_owner"));
        }
    }

    [Fact]
    public void GuildOwner_RefusesAnApplicant_AndRemovesAMember()
    {
        using (GameFixture game = new GameFixture())
        {
            OpenGuildTab(game);
            GameFixture.Type(GuildTab + "Grp_create/Inp_guildName", "Lanterns");
            GameFixture.Tap(GuildTab + "Grp_create/Btn_create");
            GameFixture.Pump(() => Find(GuildUser + "/Btn_1") != null);
            // Cleo leaves her guild and applies too, a second before Aria (the newest applicant is listed first);
            // the owner's status button reads the tab again.
            GuildState guild = game.Server.State.Guilds[G.UserInfo.GuildID];
            string cleo = Other(game, "Cleo").FriendCode;
            // Cleo leaves her own guild on the server, so she is free to apply.
            game.Server.State.Leave(game.Server.State.GuildOf(cleo), cleo);
            // Her request time is one less than Aria's only request, so Aria is the newer. Aria is
            // listed first, at [0], once the status button reloads the tab.
            guild.Requests[cleo] = guild.Requests.Values.Single() - 1;
            GameFixture.Tap(GuildTab + "Grp_master/Btn_status");
            GameFixture.Pump(() => UserNames().Length == 2);

            // Button 1 on Aria's row refuses her, leaving only Cleo's request.
            GameFixture.Tap(GuildUser + "[0]/Btn_1");
            GameFixture.Pump(() => UserNames().SequenceEqual(new[] { "Cleo" }));
            Assert.Equal(new[] { cleo }, guild.Requests.Keys);
            // Button 0 first accepts Cleo as a member; the same button on her member row then
            // removes her.
            GameFixture.Tap(GuildUser + "/Btn_0");
            GameFixture.Pump(() => Text(GuildUser + "/Lbl_state") == "Member");
            GameFixture.Tap(GuildUser + "/Btn_0");
            GameFixture.Pump(() => UserNames().Length == 0);
            Assert.Equal(new[] { game.Player.FriendCode }, guild.Members);
        }
    }

    [Fact]
    public void GuildRankings_ShowTheServersGuildsByHeroAndArenaPoints()
    {
        using (GameFixture game = new GameFixture())
        {
            OpenGuildTab(game);
            // The player joins Dorn's guild on the server before the ranking is opened.
            game.Server.State.Join(game.Server.State.GuildOf(Other(game, "Dorn").FriendCode), game.Player.FriendCode);
            GameFixture.Tap(GuildTab + "Btn_ranking");
            const string Banners = "pre_Pnl_Guild_Ranking/scrollview/scrollview_grid/";
            // The pump waits until the first banner's name is filled, not just created.
            GameFixture.Pump(() => Find(Banners + "banner_000/button/text2") != null && Text(Banners + "banner_000/button/text2") != string.Empty);
            // The player's guild shows the boost balloon: its caption and its multiplier, each in its own label.
            Assert.Equal(new[] { "Hero points", "0 pt" }, new[] { Text("pre_Pnl_Guild_Ranking/node0/text2"), Text("pre_Pnl_Guild_Ranking/node0/text1") });
            // Hero points: Bram (15) and Cleo (20) make Starfall 3,500, Dorn (25) and the player (500) Ironhold 3,000.
            Assert.Equal(new[] { "Starfall", "Ironhold" }, new[] { Text(Banners + "banner_000/button/text2"), Text(Banners + "banner_001/button/text2") });
            Assert.Equal("3,500", Text(Banners + "banner_000/button/list1/text0"));
            // Only two guilds are ranked, so no third banner exists.
            Assert.Null(Find(Banners + "banner_002"));

            // The second tab ranks by arena points; the expected value is the sum of the server's
            // arena rate over Starfall's members.
            GameFixture.Tap("pre_Pnl_Guild_Ranking/list0/button1");
            int starfall = game.Server.State.Guilds.Values.Single(guild => guild.Name == "Starfall").Members.Sum(code => game.Server.State.ArenaRate(game.Server.State.Users[code]));
            GameFixture.Pump(() => Find(Banners + "banner_000/button/list0/text0") != null);
            // The total is formatted with group separators, the same way as the label.
            Assert.Equal(starfall.ToString("#,0"), Text(Banners + "banner_000/button/list0/text0"));
        }
    }

    /// <summary>The names (or another label) of the owner's list of users.</summary>
    static string[] UserNames(string label = "Lbl_name")
    {
        // Reads the active labels of that name in hierarchy order, so state labels line up with
        // the rows.
        Transform grid = G.g_uiCamera.transform.Find(GuildTab + "Grp_master/Grd_users");
        return grid.GetComponentsInChildren<UILabel>().Where(found => found.name == label).Select(found => found.text).ToArray();
    }

    static string[] Names(string searchPanel)
    {
        // The same read for a search panel's result list: the names of the guilds found, in order.
        return G.g_uiCamera.transform.Find(searchPanel + "Scr_list/Grd_list").GetComponentsInChildren<UILabel>().Where(label => label.name == "Lbl_name").Select(label => label.text).ToArray();
    }
}
