/*
 * Runs the game's chat. It gets lobby and guild channel addresses through web API calls, keeps one
 * WebSocket client for each, and turns messages posted by other tasks into view updates or
 * outgoing socket frames. Incoming frames are parsed in OnMessageReceived and passed on through
 * the three callback properties. OnInitialize wires those callbacks to the view, to balloon
 * handling and to the avatar cache. The avatar cache m_exteriors is filled from channel member
 * lists and chat senders, looked up through the user-avatars API, and each update is forwarded to
 * QuestTask so lobby player models follow it. OnInitialize must run before messages are handled,
 * because the view is only created there.
 */
using BestHTTP.WebSocket;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace LANRIVEX.Task
{
    //! メッセージ通信タスク
    public class ChatTask : TaskBase
    {
        /// <summary>
        /// Command ids written into the "id" field of outgoing JSON frames; as byte enum members,
        /// JOIN_CHANNEL is 1 and SEND_MESSAGE is 2.
        /// </summary>
        public enum eCHATID : byte
        {
            NONE,
            JOIN_CHANNEL,
            SEND_MESSAGE,
        }

        /// <summary>
        /// Ids read from the "id" field of incoming frames; OnMessageReceived acts only on MESSAGE,
        /// CHANNEL_MEMBERS and HISTORY and lets the others fall through.
        /// </summary>
        public enum eRECVID : byte
        {
            NONE,
            MESSAGE,
            CHANNEL_MEMBERS,
            ERROR,
            HISTORY,
        }

        //------------------------------------
        // publicメソッド
        //------------------------------------
        public ChatTask() : base(TaskType.ChatTask)
        {
            // The most recently constructed instance is exposed through this static field.
            g_theInstance = this;
            // Both clients share the same join callback and frame handler, so guild and lobby
            // frames reach the same callbacks.
            this.lobbyWebSocketClient = new WebSocketClient(JoinChannel, OnMessageReceived);
            this.guildWebSocketClient = new WebSocketClient(JoinChannel, OnMessageReceived);
            // The callbacks start empty and are attached in OnInitialize, so frames handled before
            // then reach no subscriber.
            chatMessageReceiveCallback = null;
            channelMembersReceivedCallback = null;
            exteriorsReceivedCallback = null;
        }

        /// <summary>
        /// Raised by the ChangeChatTab message with the new tab; OnInitialize subscribes the view's
        /// tab switch.
        /// </summary>
        public event Action<eCHAT_MESSAGE_TYPE> OnChangeChatTab;

        public override void OnAddTask()
        {
        }

        static ChatTask()
        {
        }

		/// <summary>
		/// Ids accepted by HandleMessage; each param is cast there without checks, so a param of
		/// the wrong type throws InvalidCastException.
		/// </summary>
		public const UInt16 MessageID_ChatConnect = 10000;
        public const UInt16 MessageID_GuildChatConnect = 10001;
        public const UInt16 MessageID_GuildChatDisconnect = 20005;
		public const UInt16 MessageID_SetLobbyChatMode = 10004;
		public const UInt16 MessageID_SetBattleChatMode = 10005;
		public const UInt16 MessageID_ChangeChatTab = 10006;
		public const UInt16 MessageID_SendFeed = 10007;

		public const UInt16 MessageID_AddPreBattleMember = 10008;
		public const UInt16 MessageID_UpdatePreBattleMembers = 10009;
		public const UInt16 MessageID_ClearPreBattleMembers = 10010;
		public const UInt16 MessageID_SendMessageToCurrentTab = 10011;
		public const UInt16 MessageID_AddBattleMessage = 10012;

		public const UInt16 MessageID_SetWhisperTarget = 10013;
		public const UInt16 MessageID_OpenWisperChat = 10014;

		public const UInt16 MessageID_SetPortalMatcingChatMode = 10015;
		public const UInt16 MessageID_SetArenaMatcingChatMode = 10016;

		public const UInt16 MessageID_SetExterior = 10101;

		public const UInt16 MessageID_UpdateExterior = 10103;

		/// <summary>
		/// Expects a boxed UInt32 channel id; unboxing a boxed int to UInt32 throws.
		/// </summary>
		public const UInt16 MessageID_ChangeChannel = 10200;
		public const UInt16 MessageID_SetChannelLock = 10201;
        public const UInt16 MessageID_PopMessageBalloon = 10300;
        public const UInt16 MessageID_DeleteMessageBalloons = 10301;
        public const UInt16 MessageID_CloseAllMessageBalloon = 10302;

		public const UInt16 MessageID_SetActiveChat = 20000;
		public const UInt16 MessageID_SetActiveChatLog = 20001;
		public const UInt16 MessageID_CleanChatMessages = 20002;
		public const UInt16 MessageID_IsMenuOpened = 20003;
        public const UInt16 MessageID_IsChatDisable = 20004;

		public const UInt16 MessageID_ChangePresetChatMode = 20100;

		// Ids the lobby and arena screens send that this task has no handler for.
		public const UInt16 MessageID_SelectChatChannel = 30000;
		public const UInt16 MessageID_OnCloseQuestTask = 30001;
		public const UInt16 MessageID_CloseChatControl = 30002;
		public const UInt16 MessageID_UpdatePlayerPosition = 30003;

		public enum MessageID : ushort
		{
			MINI_CHAT_BUSINESS_ARENA = 30010,
			MINI_CHAT_DEFAULT,
			MINI_CHAT_STATUS,
			MINI_CHAT_BUTTON,
		}

		/// <summary>
		/// Creates the view and connects it to the callbacks and the lobby client's socket events;
		/// HandleMessage and the frame handlers use m_View, so this must run before them.
		/// </summary>
		public override void OnInitialize()
        {
            this.m_View = new ChatTaskView();
            this.m_View.Initialize();
            OnChangeChatTab += this.m_View.OnSwitchTab;

            // Replaces the controller created by the field initializer with a freshly initialized
            // one.
            this.visibleMessageControl = new LobbyVisibleChatMessageController();
            this.visibleMessageControl.Initialize();
            // Order matters: the view shows each message before OnChatMessageReceived decides on
            // balloons and avatar lookups.
            chatMessageReceiveCallback += this.m_View.OnMessageReceive;
            chatMessageReceiveCallback += OnChatMessageReceived;
            CurrentChatTabType = eCHAT_MESSAGE_TYPE.CHANNEL;
            exteriorsReceivedCallback += OnGetExteriorReceived;
            channelMembersReceivedCallback += OnChannelMembersReceived;
            // Only the lobby client reports socket events to the view; the guild client gets no
            // such hook here.
            this.lobbyWebSocketClient.socketEvent = this.m_View.OnWebSocketEventMessage;
        }

        /// <summary>
        /// Merges a batch of fetched avatars into the cache, overwriting existing entries such as
        /// placeholders, and forwards only this batch, not the whole cache, to QuestTask.
        /// </summary>
        private void OnGetExteriorReceived(IDictionary<string, Exterior> exteriors)
        {
            foreach (KeyValuePair<string, Exterior> pair in exteriors)
            {
                if (this.m_exteriors.ContainsKey(pair.Key))
                {
                    this.m_exteriors[pair.Key] = pair.Value;
                }
                else
                {
                    this.m_exteriors.Add(pair.Key, pair.Value);
                }
            }
            G.taskScheduler.PostMessage(TaskType.QuestTask, QuestTask.MessageID_UpdateLobbyPlayerModels, exteriors);
        }

        /// <summary>
        /// Refreshes the player's own avatar; the class code comes from the user info, not the
        /// param. hairCode and faceCode set here are later the fallback for outgoing messages and
        /// feeds.
        /// </summary>
        private void UpdateMyExterior(SetExteriorRequestParam param)
        {
            this.m_exterior.classCode = G.UserInfo.leaderJobCode;
            this.m_exterior.faceCode = param.FaceCode;
            this.m_exterior.hairCode = param.HairCode;
            this.m_exterior.weapon1MasterItemId = param.Weapon1MasterItemId;
            this.m_exterior.bodyMasterItemId = param.BodyMasterItemId;
            this.m_exterior.headMasterItemId = param.HeadMasterItemId;
            this.m_exterior.userName = param.UserName;
            G.taskScheduler.PostMessage(TaskType.QuestTask, QuestTask.MessageID_UpdateMyPlayerModels, this.m_exterior);
        }

        

        /// <summary>
        /// Second subscriber of incoming chat messages, handling balloon display and avatar lookup
        /// for the sender; global and feed messages skip both.
        /// </summary>
        private void OnChatMessageReceived(ChatMessageData message)
        {
            if (message.Type == eCHAT_MESSAGE_TYPE.GLOBAL || message.IsFeed)
            {
                return;
            }

            // A blocked sender gets no balloon, but its avatar is still tracked below.
            if (!G.BlockListModel.IsBlockUser(message.FriendCode))
            {
                // A balloon is shown only when the sender is already cached or the message is a
                // channel message.
                if (this.m_exteriors.ContainsKey(message.FriendCode) || message.Type == eCHAT_MESSAGE_TYPE.CHANNEL)
                {
                    this.visibleMessageControl.AddMessage(message);
                }
            }

            // An unknown channel sender gets a placeholder before the request is sent, so later
            // messages from it take the class-code branch instead of being added twice; unknown
            // senders on other tabs are not cached.
            if (!this.m_exteriors.ContainsKey(message.FriendCode))
            {
                if (message.Type == eCHAT_MESSAGE_TYPE.CHANNEL)
                {
                    this.m_exteriors.Add(message.FriendCode, nullExterior);
                    var codes = new List<string>();
                    codes.Add(message.FriendCode);
                    GetExteriors(codes);
                }
            }
            else if ((byte)this.m_exteriors[message.FriendCode].classCode == 0)
            {
                // A cached entry whose class code casts to byte 0 is treated as not yet loaded,
                // and its avatar is requested again.
                var codes = new List<string>();
                codes.Add(message.FriendCode);
                GetExteriors(codes);
            }
            else
            {
                // The sender's avatar is already known, so QuestTask is only told that this sender
                // was active, together with the cached exterior.
                G.taskScheduler.PostMessage(TaskType.QuestTask, QuestTask.MessageID_UpdateLobbyPlayerActiveTime, new QuestTask.CodeAndExterior(message.FriendCode, this.m_exteriors[message.FriendCode]));
            }
        }

        /// <summary>
        /// Releases the view, closes both sockets and releases the balloon controller before the
        /// base release.
        /// </summary>
        public override void OnRelease()
        {
            m_View.Release();
            this.lobbyWebSocketClient.Disconnect();
            this.guildWebSocketClient.Disconnect();
            this.visibleMessageControl.OnRelease();
            base.OnRelease();
        }

        /// <summary>
        /// Gives each socket client its per-frame update.
        /// </summary>
        public override void OnLateUpdate()
        {
            this.lobbyWebSocketClient.OnLateUpdate();
            this.guildWebSocketClient.OnLateUpdate();
        }

        /// <summary>
        /// Replaces the whole cache with the channel member list, dropping avatars loaded earlier.
        /// For example, ["a","b","a"] gives placeholders for a and b and one request for [a,b], and
        /// the full list "a,b,a" is logged as an error.
        /// </summary>
        public void OnChannelMembersReceived(IList<string> memeberFriendCodes)
        {
            this.m_exteriors.Clear();
            bool duplicationFriendCodeInNewMember = false;
            foreach (var code in memeberFriendCodes)
            {

                if (!this.m_exteriors.ContainsKey(code))
                {
                    this.m_exteriors.Add(code, nullExterior);
                }
                else
                {
                    duplicationFriendCodeInNewMember = true;
                }
            }

            GetExteriors(new List<string>(this.m_exteriors.Keys));
            if (duplicationFriendCodeInNewMember)
            {
                SendFriendCodeError(memeberFriendCodes);
            }
        }

        /// <summary>
        /// Joins the codes with commas and no trailing comma, so ["a","b"] becomes "a,b".
        /// </summary>
        void SendFriendCodeError(IList<string> memeberFriendCodes)
        {
            bool first = true;
            var sb = new StringBuilder();
            foreach (var code in memeberFriendCodes)
            {
                if (!first)
                {
                    sb.Append(",");
                }
                else
                {
                    first = false;
                }
                sb.Append(code);
            }

            TriLogger.LogError("OnChannelMembersReceived in duplication FriendCode : dump : " + sb.ToString());
        }

        /// <summary>
        /// Only error code 1000 is acted on, by telling QuestTask the channel is unconnected; other
        /// codes are ignored here.
        /// </summary>
        void ApiChatChannelError(LANRIVEX.Api.ApiBase data, Tables.ApiErrorConfig.eACTION selecedAction)
        {
            if (data.m_errorCode == 1000)
            {
                G.taskScheduler.PostMessage(TaskType.QuestTask, QuestTask.MessageID_ChannelUnconnected, null);
            }
        }
      
        /// <summary>
        /// Builds a wss URL from only the host and port; the channel id is handed to Connect
        /// separately and later read back by JoinChannel for the join frame.
        /// </summary>
        void ApiChatChannelComplete(LANRIVEX.Api.ApiBase data)
        {
            var api = (LANRIVEX.Api.ApiChatChannel)data;
            var connectionArgument = new ChatConnectionArgument(api.ApiResponse.Value.ChatChannel.Host, api.ApiResponse.Value.ChatChannel.Port, (UInt32)api.ApiResponse.Value.ChatChannel.ChannelId );
            string url = new UriBuilder("wss", connectionArgument.host, connectionArgument.port).ToString();
            this.lobbyWebSocketClient.Connect(url, connectionArgument.channelId);
            TriLogger.Log("chat connect " + url);
            this.m_View.SetChannelID(connectionArgument.channelId);
            G.taskScheduler.SendMessage(TaskType.QuestTask, QuestTask.MessageID_ChannelConnected, null);
        }

        /// <summary>
        /// For a channel switch, the old lobby socket is closed, the avatar cache replaced and the
        /// channel log cleared before connecting, so nothing from the old channel mixes with the
        /// new one.
        /// </summary>
        void ApiChatJoinChannelComplete(LANRIVEX.Api.ApiBase data)
        {
            this.lobbyWebSocketClient.Disconnect();
            this.m_exteriors = new Dictionary<string, Exterior>();
            this.m_View.CleanLog(eCHAT_MESSAGE_TYPE.CHANNEL);

            var api = (LANRIVEX.Api.ApiChatJoinChannel)data;
            var connectionArgument = new ChatConnectionArgument(api.ApiResponse.Value.ChatChannel.Host, api.ApiResponse.Value.ChatChannel.Port, (UInt32)api.ApiResponse.Value.ChatChannel.ChannelId);
            string url = new UriBuilder("wss", connectionArgument.host, connectionArgument.port).ToString();
            this.lobbyWebSocketClient.Connect(url, connectionArgument.channelId);
            TriLogger.Log("chat connect " + url + "," + connectionArgument.channelId);
            this.m_View.SetChannelID(connectionArgument.channelId);
            G.taskScheduler.SendMessage(TaskType.QuestTask, QuestTask.MessageID_ChannelChange, null);
        }

        /// <summary>
        /// Unlike the lobby path, the guild connect neither sets a channel id on the view nor
        /// notifies QuestTask.
        /// </summary>
        void ApiChatGuildChannelComplete(LANRIVEX.Api.ApiBase data)
        {
            var api = (LANRIVEX.Api.ApiChatGuildChannel)data;
            string url = new UriBuilder("wss", api.ApiResponse.Value.ChatChannel.Host, api.ApiResponse.Value.ChatChannel.Port).ToString();
            this.guildWebSocketClient.Connect(url, (UInt32)api.ApiResponse.Value.ChatChannel.ChannelId);
            TriLogger.Log("guild chat connect " + url);
        }

        /// <summary>
        /// Join errors are only logged, and the current connection stays as it was.
        /// </summary>
        void ApiChatJoinChannelError(LANRIVEX.Api.ApiBase data, Tables.ApiErrorConfig.eACTION reaction)
        {
            TriLogger.LogW("chat join channel error. " + data.m_errorCode);
        }

	    /// <summary>
	    /// Returns the view's answer for IsChatDisable; every other id, handled or not, returns
	    /// null.
	    /// </summary>
	    public override object HandleMessage(Message message)
        {
            switch (message.ID)
            {
				case MessageID_ChatConnect:
				{
					var api = new LANRIVEX.Api.ApiChatChannel();
					api.Initialize(Tables.ApiErrorConfig.eSCREENID.CHAT_FOR_NO_BATTLE, ApiChatChannelComplete, ApiChatChannelError);
					WebRequestManager.WebRequest(api);
					break;
				}
                case MessageID_GuildChatConnect:
                {
                    // The guild id is compared directly with the guild socket's channel id, so a
                    // request is made only when they differ.
                    if (guildWebSocketClient != null && guildWebSocketClient.ChannelId == G.UserInfo.GuildID)
                    {
                        break;
                    }
                    // With guild id 0 the guild socket is closed and no request is made.
                    if (G.UserInfo.GuildID == 0)
                    {
                        guildWebSocketClient.Disconnect();
                        break;
                    }
                    
                    var api = new LANRIVEX.Api.ApiChatGuildChannel();
                    // No error callback is passed for the guild channel request.
                    api.Initialize(Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED, ApiChatGuildChannelComplete, null);
                    WebRequestManager.WebRequest(api);
                    break;
                }
                // Leaving guild chat also removes guild balloons and clears the guild log.
                case MessageID_GuildChatDisconnect:
                    if (guildWebSocketClient != null)
                    {
                        guildWebSocketClient.Disconnect();
                    }
                    this.visibleMessageControl.DeleteGuildMessage();
                    m_View.CleanLog(eCHAT_MESSAGE_TYPE.GUILD);
                    break;
				case MessageID_SendMessageToCurrentTab:
				{
					this.SendMessageForCurrnetTab((ChatMessageArgument)(message.param));
				    break;
				}
				case MessageID_AddBattleMessage:
				{
					// Battle messages go straight to the view and skip the callbacks, so they get
					// no balloon or avatar lookup.
					var argument = (BattleChatMessageArgument)(message.param);
					var messageData = new ChatMessageData(eCHAT_MESSAGE_TYPE.BATTLE, argument.friendCode, argument.name, argument.hairCode
						, argument.faceCode, argument.message, argument.time);
					this.m_View.OnMessageReceive(messageData);
                    break;
				}
				case MessageID_SetWhisperTarget:
				{
					this.whisperTargetFriendCode = (string)(message.param);
				    break;
				}
				case MessageID_OpenWisperChat:
				{
					// Sets the target and its name on the view, then switches tabs by messaging
					// this task, so OnChangeChatTab fires as for any other tab change.
					var profile = (UserProfile)(message.param);
					this.whisperTargetFriendCode = profile.FriendCode;
					this.m_View.SetWhisperTarget(profile.Name);
					G.taskScheduler.SendMessage(TaskType.ChatTask, MessageID_ChangeChatTab, eCHAT_MESSAGE_TYPE.WHISPER);
					G.taskScheduler.SendMessage(TaskType.QuestTask, QuestTask.MessageID_CloseTotalPowerRanking, null);
				    break;
				}
				case MessageID_SetLobbyChatMode:
				{
					this.SetLobbyChatMode();
				    break;
				}
				case MessageID_SetBattleChatMode:
				{
					this.SetBattleChatMode();
				    break;
				}
				case MessageID_SetPortalMatcingChatMode:
				{
					this.SetPortalMatcingChatMode();
				    break;
				}
				case MessageID_SetArenaMatcingChatMode:
				{
					this.SetArenaMatcingChatMode();
				    break;
				}
				case MessageID_AddPreBattleMember:
				{
					// Appends without a duplicate check.
					this.preBattleMembers.Add((string)(message.param));
				    break;
				}
				case MessageID_UpdatePreBattleMembers:
				{
					// Keeps the caller's list instance, so later Add and Clear messages change
					// that list.
					this.preBattleMembers = (List<string>)(message.param);
				    break;
				}
				case MessageID_ClearPreBattleMembers:
				{
					this.preBattleMembers.Clear();
				    break;
				}
				case MessageID_ChangeChatTab:
				{
					// The tab is stored as given; locks are only checked by the chat mode setters.
					this.CurrentChatTabType = (eCHAT_MESSAGE_TYPE)(message.param);
                    if(this.OnChangeChatTab != null )
                    {
                        this.OnChangeChatTab(CurrentChatTabType);
                    }
				    break;
				}
				case MessageID_SendFeed:
				{
					this.SendFeed((FeedArgument)(message.param));
				    break;
				}
				case MessageID_SetActiveChat:
				{
					bool isActive = (bool)(message.param);
					this.m_View.SetActiveChatButton(isActive);
					break;
				}
				case MessageID_SetExterior:
				{
					var param = (SetExteriorRequestParam)(message.param);
					this.UpdateMyExterior(param);
					break;
				}
				case MessageID_UpdateExterior:
				{
					// Refreshes avatars only for the capped subset chosen by FilterRoomMembers.
					this.GetExteriors(this.FilterRoomMembers());
					break;
				}
				case MessageID_SetActiveChatLog:
				{
					bool isActive = (bool)(message.param);
					this.m_View.SetActive(isActive);
					break;
				}
				case MessageID_IsChatDisable:
				{
					return m_View.IsDisableChatButton();
				}
				case MessageID_ChangeChannel:
				{
                    // If the requested channel is already the lobby socket's channel, nothing is
                    // requested.
                    if ((UInt32)message.param == this.lobbyWebSocketClient.ChannelId)
                    {
                        return null;
                    }
					LANRIVEX.Api.ChatJoinChannelRequest request = new LANRIVEX.Api.ChatJoinChannelRequest();
					request.ChannelId = (int)((UInt32)message.param);
					LANRIVEX.Api.ApiChatJoinChannel api = new LANRIVEX.Api.ApiChatJoinChannel(request);
					api.Initialize(Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED, ApiChatJoinChannelComplete, ApiChatJoinChannelError);
                    UnityEngine.Debug.Log("change channel:" + (UInt32)message.param);
					WebRequestManager.WebRequest(api);
					break;
				}
				case MessageID_SetChannelLock:
				{
					bool locked = (bool)(message.param);
					this.m_View.SetChannelLock(locked);
					break;
				}
				case MessageID_CleanChatMessages:
				{
					this.m_View.CleanLogs();
					break;
				}
				case MessageID_IsMenuOpened:
				{
					bool isOpend = (bool)(message.param);
					this.m_View.UpdateChatButtonFromMenu(isOpend);
					break;
				}
                case MessageID_PopMessageBalloon:
                {
                    visibleMessageControl.PopBalloon((QuestTask.RoomMemberInfo)message.param);
                    break;
                }
                case MessageID_DeleteMessageBalloons:
                {
                    visibleMessageControl.DeleteAllBalloon();
                    break;
                }
                case MessageID_CloseAllMessageBalloon:
                {
                    visibleMessageControl.CloseAllBalloon();
                    break;
                }

				case MessageID_ChangePresetChatMode:
				{
					m_View.ChangeSerifButton((ePRESETTYPE)(message.param));
					break;
				}
            }
            return null;
        }

        /// <summary>
        /// Lobby mode locks the battle tab, and locks the guild tab when the user has no guild. A
        /// current tab that is now locked falls back to CHANNEL before the lobby chat opens; for
        /// example, leaving battle while on BATTLE opens CHANNEL.
        /// </summary>
        public void SetLobbyChatMode()
        {
            this.m_View.SetLockTab(eCHAT_MESSAGE_TYPE.BATTLE, true);
            this.m_View.SetLockTab(eCHAT_MESSAGE_TYPE.GUILD, !G.UserInfo.IsGuild);
            if( m_View.IsTabLocked( CurrentChatTabType ))
            {
                CurrentChatTabType = eCHAT_MESSAGE_TYPE.CHANNEL;                
            }
            this.m_View.OpenLobbyChat(CurrentChatTabType);
        }

        /// <summary>
        /// Battle mode unlocks the battle tab and falls back to BATTLE when the current tab is
        /// locked.
        /// </summary>
        public void SetBattleChatMode()
        {
            this.m_View.SetLockTab(eCHAT_MESSAGE_TYPE.BATTLE, false);
            this.m_View.SetLockTab(eCHAT_MESSAGE_TYPE.GUILD, !G.UserInfo.IsGuild);
            if (m_View.IsTabLocked(CurrentChatTabType))
            {
                CurrentChatTabType = eCHAT_MESSAGE_TYPE.BATTLE;
            }
            this.m_View.OpenBattleChat(CurrentChatTabType);
        }

        /// <summary>
        /// Portal matching keeps the battle tab open but opens the lobby chat, falling back to
        /// CHANNEL.
        /// </summary>
        public void SetPortalMatcingChatMode()
        {
            this.m_View.SetLockTab(eCHAT_MESSAGE_TYPE.BATTLE, false);
            this.m_View.SetLockTab(eCHAT_MESSAGE_TYPE.GUILD, !G.UserInfo.IsGuild);
            if (m_View.IsTabLocked(CurrentChatTabType))
            {
                CurrentChatTabType = eCHAT_MESSAGE_TYPE.CHANNEL;
            }
            this.m_View.OpenLobbyChat(CurrentChatTabType);
        }

        /// <summary>
        /// Arena matching applies the same locks and fallback as lobby mode.
        /// </summary>
        public void SetArenaMatcingChatMode()
        {
            this.m_View.SetLockTab(eCHAT_MESSAGE_TYPE.BATTLE, true);
            this.m_View.SetLockTab(eCHAT_MESSAGE_TYPE.GUILD, !G.UserInfo.IsGuild);
            if (m_View.IsTabLocked(CurrentChatTabType))
            {
                CurrentChatTabType = eCHAT_MESSAGE_TYPE.CHANNEL;
            }
            this.m_View.OpenLobbyChat(CurrentChatTabType);
        }


        /// <summary>
        /// True while the lobby client reports channel id 0.
        /// </summary>
        public bool UseChannelConnect()
        {
            return this.lobbyWebSocketClient.ChannelId == 0;
        }

        /// <summary>
        /// MiniJSON returns integers as long, hence the long to byte to enum casts; a frame without
        /// an integer "id" throws.
        /// </summary>
        private void OnMessageReceived(BestHTTP.WebSocket.WebSocket webSocket, string message)
        {
            TriLogger.Log("websocket received:" + message);
            IDictionary recvMessage = (IDictionary)MiniJSON.Json.Deserialize(message);
            eRECVID messageID = (eRECVID)(byte)(long)recvMessage["id"];

            switch (messageID)
            {
                case eRECVID.MESSAGE:
                {
                    var messageParam = (IList)(recvMessage["params"]);
                    var receivedMessage = new ChatMessageData(messageParam);
                    // Feed messages are wrapped in FeedMessageData before the callbacks, and
                    // OnChatMessageReceived then skips them.
                    if (receivedMessage.IsFeed)
                    {
                        var feed = new FeedMessageData(receivedMessage);
                        if (this.chatMessageReceiveCallback != null)
                        {
                            this.chatMessageReceiveCallback(feed);
                        }
                    }
                    else if (this.chatMessageReceiveCallback != null)
                    {
                        this.chatMessageReceiveCallback(receivedMessage);
                    }
                    break;
                }
                case eRECVID.CHANNEL_MEMBERS:
                {
                    // Each entry in params is cast to string; any other entry type throws.
                    var receivedMessage = (IList)(recvMessage["params"]);
                    var memberFriendCodes = new List<string>();
                    foreach (string friendCode in receivedMessage) {
                        memberFriendCodes.Add(friendCode);
                    }
                    if (this.channelMembersReceivedCallback != null)
                    {
                        this.channelMembersReceivedCallback(memberFriendCodes);
                    }
                    break;
                }
                // History entries go only to the view and skip the callbacks, so they raise no
                // balloons or avatar lookups.
                case eRECVID.HISTORY:
                {
                    var receivedMessage = (IList)(recvMessage["params"]);
                    foreach (IList entry in receivedMessage)
                    {
                        var history = new ChatMessageData(entry);
                        this.m_View.OnMessageReceive(history);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// WebSocketClient calls this with itself, so the channel id sent is that of whichever
        /// client is joining.
        /// </summary>
        private void JoinChannel(WebSocketClient webSocketClient)
        {
            Hashtable sendMessage = new Hashtable();
            sendMessage["id"] = (byte)eCHATID.JOIN_CHANNEL;
            sendMessage["friend_code"] = G.UserInfo.FriendCode;
            sendMessage["channel_id"] = webSocketClient.ChannelId;
            sendMessage["hash"] = C.passwordHash;
            webSocketClient.Send(MiniJSON.Json.Serialize(sendMessage));
        }
        /// <summary>
        /// Handles typed messages, and an empty text sends nothing. On the battle tab with
        /// preBattleMembers ["me","x","y"], "x" and "y" are appended to the argument's own receiver
        /// list, leaving out the player's own code. On the whisper tab with no target set, nothing
        /// is sent.
        /// </summary>
        private void SendMessageForCurrnetTab(ChatMessageArgument argument)
        {
            if(string.IsNullOrEmpty(argument.message))
            {
                return;
            }
            var questTask = G.taskScheduler.GetTask(TaskType.QuestTask) as QuestTask;
            if (this.CurrentChatTabType == eCHAT_MESSAGE_TYPE.BATTLE && this.preBattleMembers.Count != 0)
            {
                var new_receiver_friend_codes = new List<string>();
                foreach (string receiver in this.preBattleMembers)
                {
                    if (receiver == G.UserInfo.FriendCode)
                    {
                        continue;
                    }
                    new_receiver_friend_codes.Add(receiver);
                }
                argument.receiver_friend_codes.AddRange(new_receiver_friend_codes);
            }
            else if (this.CurrentChatTabType == eCHAT_MESSAGE_TYPE.WHISPER)
            {
                if(string.IsNullOrEmpty(this.whisperTargetFriendCode ))
                {
                    return;
                }
                argument.receiver_friend_codes.Add(this.whisperTargetFriendCode);
            }
            this.SendMessage(argument.message, argument.name, argument.hairCode, argument.faceCode, this.CurrentChatTabType, argument.receiver_friend_codes);
            // The player's own balloon is popped whenever QuestTask exists, even when SendMessage
            // passed a boss battle message to StageTask.
            if (questTask != null)
            {
                this.visibleMessageControl.PopMyBalloon(argument.message, this.CurrentChatTabType, questTask.GetMyRoomMemberInfo());
            }
        }

        /// <summary>
        /// Overwrites the argument's hair and face with the player's own avatar, then sends its
        /// JSON over the guild or lobby socket by connection type; any other type is logged and not
        /// sent.
        /// </summary>
        private void SendFeed(FeedArgument argument)
        {
            argument.HairCode = this.m_exterior.hairCode;
            argument.FaceCode = this.m_exterior.faceCode;
            switch (argument.ConnectionType)
            {
                case eCONNECTION_TYPE.GUILD:
                    guildWebSocketClient.Send(argument.ToJson());
                    break;
                case eCONNECTION_TYPE.LOBBY:
                    lobbyWebSocketClient.Send(argument.ToJson());
                    break;
                default:
                    TriLogger.LogE("invalid connection type." + argument.ConnectionType);
                    break;
            }
        }

        /// <summary>
        /// Closes the preset panel first. During a boss stage, battle tab messages are handed to
        /// StageTask and never reach a socket.
        /// </summary>
        private void SendMessage(string message, string name, UInt32 hairCode, UInt32 faceCode, eCHAT_MESSAGE_TYPE type, List<string> receiver_friend_codes)
        {
            this.m_View.PresetClose();
            if (type == eCHAT_MESSAGE_TYPE.BATTLE && G.g_stageTask != null && G.g_stageTask.IsBoss)
            {
                G.taskScheduler.SendMessage(TaskType.StageTask, StageTaskBase.MessageID_SendBattleChat, message);
                return;
            }
            // A code of 0 is replaced by the player's own avatar code.
            if (hairCode == 0)
            {
                hairCode = this.m_exterior.hairCode;
            }
            if (faceCode == 0)
            {
                faceCode = this.m_exterior.faceCode;
            }
            // Positional payload: message, name, hair, face, own friend code, type as a byte, then
            // the receiver list as a nested array.
            ArrayList list = new ArrayList();
            list.Add(message);
            list.Add(name);
            list.Add(hairCode);
            list.Add(faceCode);
            list.Add(G.UserInfo.FriendCode);
            list.Add((byte)type);
            list.Add(receiver_friend_codes);

            Hashtable sendMessage = new Hashtable();
            sendMessage["id"] = (byte)eCHATID.SEND_MESSAGE;
            sendMessage["msg"] = list;
            // Only the guild type uses the guild socket; every other type goes through the lobby
            // socket.
            if (type == eCHAT_MESSAGE_TYPE.GUILD)
            {
                guildWebSocketClient.Send(MiniJSON.Json.Serialize(sendMessage));
            }
            else
            {
                lobbyWebSocketClient.Send(MiniJSON.Json.Serialize(sendMessage));
            }
        }

        /// <summary>
        /// Picks the cached friend codes whose avatars are refreshed, capped at one less than the
        /// limit. Without QuestTask, the limit comes from config param 4099, and the first codes in
        /// dictionary enumeration order are taken.
        /// </summary>
        private List<string> FilterRoomMembers()
        {
            var codes = new List<string>();
            QuestTask questTask = G.taskScheduler.GetTask(TaskType.QuestTask) as QuestTask;
            var maxNum = (questTask == null ? G.configParamHolder.Param<int>(4099) : questTask.MaxTownStandPosition) - 1;
            if (questTask == null)
            {
                foreach (var kv in this.m_exteriors)
                {
                    if (codes.Count < maxNum)
                    {
                        codes.Add(kv.Key);
                    }
                }
            }
            else
            {
                // Groups cached codes by relationship, leaving out the player's own code.
                var dic = new Dictionary<QuestTask.eRELATIONSHIP, List<string>>();
                foreach (var code in this.m_exteriors.Keys)
                {
                    var relationship = questTask.GetRelationship(code);
                    if (relationship == QuestTask.eRELATIONSHIP.MYSELF)
                    {
                        continue;
                    }
                    if (!dic.ContainsKey(relationship))
                    {
                        dic.Add(relationship, new List<string>());
                    }
                    dic[relationship].Add(code);
                }

                // Groups are taken in this priority order, and relationships other than these
                // three are never picked. For example, a limit of 5 gives maxNum 4; with 2 fellow
                // soldiers, 3 friends and 1 other, both fellow soldiers and the first two friends
                // are chosen.
                var relationships = new QuestTask.eRELATIONSHIP[] { QuestTask.eRELATIONSHIP.FELLOWSOLDIER, QuestTask.eRELATIONSHIP.FRIEND_OR_GUILD, QuestTask.eRELATIONSHIP.OTHER };
                foreach (var relation in relationships)
                {
                    if (dic.ContainsKey(relation))
                    {
                        for (int i = 0; i < dic[relation].Count && codes.Count < maxNum; i++)
                        {
                            codes.Add(dic[relation][i]);
                        }
                    }
                }
            }
            return codes;
        }

        /// <summary>
        /// The response reaches OnCompleteApiUserAvatars and then exteriorsReceivedCallback; the
        /// error handler is empty, so placeholder entries stay unchanged when a request fails.
        /// </summary>
        public void GetExteriors(List<string> friendCodes)
        {
            var request = new LANRIVEX.Api.UserAvatarsRequest();
            request.FriendCodes = friendCodes;
            var api = new LANRIVEX.Api.ApiUserAvatars(request);
            api.Initialize(Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED, data => { OnCompleteApiUserAvatars((LANRIVEX.Api.ApiUserAvatars)data); }, (errorapi, reaction) => { });
            WebRequestManager.WebRequest(api);
        }


        /// <summary>
        /// Keys the avatars by friend code, so a later duplicate overwrites an earlier one.
        /// </summary>
        public void OnCompleteApiUserAvatars(LANRIVEX.Api.ApiUserAvatars api)
        {
            List<LANRIVEX.Api.Avatar> avatars = api.ApiResponse.Value.Avatars;
            var exteriors = new Dictionary<string, Exterior>();
            foreach (var avatar in avatars)
            {
                exteriors[avatar.FriendCode] = new Exterior(avatar);
            }

            if (this.exteriorsReceivedCallback != null)
            {
                this.exteriorsReceivedCallback(exteriors);
            }
        }

        private WebSocketClient lobbyWebSocketClient;
        private WebSocketClient guildWebSocketClient;
        /// <summary>
        /// Set by SetWhisperTarget or OpenWisperChat; whisper tab messages are dropped while it is
        /// empty.
        /// </summary>
        private string whisperTargetFriendCode;
        private ChatTaskView m_View;

        public ChatMessageReceivedCallback chatMessageReceiveCallback { get; set; }
        public ChannelMembersReceivedCallback channelMembersReceivedCallback { get; set; }
        public ExteriorsReceivedCallback exteriorsReceivedCallback { get; set; }
        public eCHAT_MESSAGE_TYPE CurrentChatTabType { get; private set; }


        /// <summary>
        /// Friend code to exterior cache; entries added before their avatar arrives hold
        /// nullExterior.
        /// </summary>
        private Dictionary<string, Exterior> m_exteriors = new Dictionary<string, Exterior>();
        /// <summary>
        /// The player's own avatar, set by SetExterior and used as the hair and face fallback for
        /// sends and feeds.
        /// </summary>
        private Exterior m_exterior;
        /// <summary>
        /// One shared instance stored for every pending cache entry.
        /// </summary>
        private Exterior nullExterior = new Exterior();
        private LobbyVisibleChatMessageController visibleMessageControl = new LobbyVisibleChatMessageController();

        /// <summary>
        /// Friend codes that receive battle tab messages, set through the pre-battle member
        /// messages.
        /// </summary>
        private List<string> preBattleMembers = new List<string>();

        public static ChatTask g_theInstance;
    }

    /// <summary>
    /// Carries the player's appearance from the SetExterior message into UpdateMyExterior.
    /// </summary>
    public class SetExteriorRequestParam
    {
        public SetExteriorRequestParam(UInt32 hairCode, UInt32 faceCode, UInt32 weapon1MasterItemId, UInt32 bodyMasterItemId, UInt32 headMasterItemId, String userName)
        {
            this.HairCode = hairCode;
            this.FaceCode = faceCode;
            this.Weapon1MasterItemId = weapon1MasterItemId;
            this.BodyMasterItemId = bodyMasterItemId;
            this.HeadMasterItemId = headMasterItemId;
            this.UserName = userName;
        }

        public UInt32 HairCode { get; set; }

        public UInt32 FaceCode { get; set; }

        public UInt32 Weapon1MasterItemId { get; set; }

        public UInt32 BodyMasterItemId { get; set; }

        public UInt32 HeadMasterItemId { get; set; }

        public string UserName { get; set; }
    }
}
