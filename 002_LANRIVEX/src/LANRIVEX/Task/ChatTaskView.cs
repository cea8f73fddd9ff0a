/*
 * Drives the chat overlay: it loads the general chat panel, the whisper target picker and the
 * preset panel through one UIManager, wires their button callbacks, and turns user actions into
 * messages sent to the ChatTask through G.taskScheduler. Results come back through public methods
 * such as OnSwitchTab, OnMessageReceive, SetChannelID and SetWhisperTarget, which update the
 * panels. ActiveChatType and m_channelid are the shared state that every handler reads. Initialize
 * must run before any other member, because all of them dereference the components it creates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LANRIVEX;
using MiniJSON;
using LANRIVEX.Api;

namespace LANRIVEX.Task
{
	public class ChatTaskView
	{		
		/// <summary>
		/// Submitted free text is cut to this many characters, counted after dirty-word conversion.
		/// </summary>
		private const int FreeWordCharacterLimit = 20;
		/// <summary>
		/// Most room members offered as whisper targets.
		/// </summary>
		private const int WhisperCommomPlayerMax = 10;
		/// <summary>
		/// Most friends offered as whisper targets.
		/// </summary>
		private const int WhisperCommomFriendMax = 20;
		private const int WhisperCommomGuildMax = 20;
		
		/// <summary>
		/// Owns every panel loaded below, so one cleanUp in Release frees them all.
		/// </summary>
		private UIManager m_UIManager;

		/// <summary>
		/// Panel handle returned by addPanel; 0 means the prefab failed to load.
		/// </summary>
		private ushort m_PnlChat;
		private GeneralChatComponent m_PnlChatComponent;

		private ushort m_PnlWhisper;
		private WhisperChatTargetListComponent m_WhisperChatComponent;

		/// <summary>
		/// Tab that receives submitted text and decides where alerts appear; it starts on CHANNEL.
		/// </summary>
		private eCHAT_MESSAGE_TYPE ActiveChatType = eCHAT_MESSAGE_TYPE.CHANNEL;
		/// <summary>
		/// Last channel set through SetChannelID, shown again when a typed channel is rejected.
		/// </summary>
		private uint m_channelid;
		
		private ushort m_PnlChatPreset;
		private PresetChatComponent m_PnlChatPresetComponent;

		public ChatTaskView()
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <returns></returns>
		public bool Initialize()
		{
			// The panels are built in order: the general chat panel, then the whisper picker, then
			// the preset panel. SetActiveChatButton needs the preset component, so it can only run
			// after InitializePresetUI. A load failure in the first two steps returns false before
			// later steps run.
			m_UIManager = new UIManager();
			m_PnlChat = m_UIManager.addPanel(@"UI/Chat/Component/pre_Pnl_ChatNew");
			if (m_PnlChat == 0)
			{
				TriLogger.Log("pre_Pnl_ChatNew load error");
				return false;
			}
			m_PnlChatComponent = m_UIManager.getTransform(m_PnlChat).gameObject.AddComponent<GeneralChatComponent>();
			m_PnlChatComponent.OnInputFreeWord = OnSubmitFreeWord;
			m_PnlChatComponent.OnPushTab = OnPushTab;
			m_PnlChatComponent.OnSubmitChannelChange = OnSubmitChannelChange;
			m_PnlChatComponent.OnOpenFullChat = OnOpenFullChat;
			m_PnlChatComponent.OnCloseFullChat = OnCloseFullChat;
			m_PnlChatComponent.OnPushPlayerSelect = OpenWhisperTarget;
			// m_channelid still holds its default 0 here, because SetChannelID needs this
			// component and cannot have run yet.
			m_PnlChatComponent.Setup(ActiveChatType, m_channelid);

			if (MakeWhisperTargetUI() == false)
			{
				return false; 
			}

			InitializePresetUI();
			SetActiveChatButton(false);

			// 非表示
			SetActive(false);

			return true;
		}

		/// <summary>
		/// ロビー用UI初期化
		/// </summary>
		/// <returns></returns>
		public void OpenLobbyChat(eCHAT_MESSAGE_TYPE activeType)
		{
			// The chosen tab is stored before the panel opens, so later submits and alerts use it.
			ActiveChatType = activeType;
			m_PnlChatComponent.OpenLobbyChat(ActiveChatType);
		}

		/// <summary>
		/// バトル用UI初期化
		/// </summary>
		/// <returns></returns>
		public void OpenBattleChat(eCHAT_MESSAGE_TYPE activeType)
		{
			ActiveChatType = activeType;
			m_PnlChatComponent.OpenBattleChat(ActiveChatType);
		}

		public bool GetLobbyChatActive()
		{
			return m_PnlChatComponent.IsLobbyActive;
		}

		/// <summary>
		/// フリーワード送信時
		/// </summary>
		private void OnSubmitFreeWord()
		{
			// SE
			G.audioManager.PlaySE(eSEID.SE_UI_DECIDE_01, eSOUNDPRIORITY.SYSTEM_SE);

			// Dirty words are converted first and the length is capped afterwards, so the cap
			// applies to the converted text. For example, a 25-character result keeps its first 20
			// characters.
			string submitString = G.chatDirtyWordManager.Convert(UIInput.current.value);
			if (submitString.Length > FreeWordCharacterLimit)
			{
				submitString = submitString.Remove(FreeWordCharacterLimit);
			}
			ChatMessageArgument args = new ChatMessageArgument(submitString, G.UserInfo.username, 0, 0, ActiveChatType);
			// Sends the text to ChatTask under the current tab rather than posting it straight to
			// the log.
			G.taskScheduler.SendMessage(TaskType.ChatTask, (ushort)eChatMessage.CHAT_SUBMIT, args);
			
			// UIInput.current is the field that raised the submit, so clearing it empties
			// whichever panel was used.
			UIInput.current.value = string.Empty;
		}

		/// <summary>
		/// タブインプット
		/// </summary>
		/// <param name="type"></param>
		private void OnPushTab(eCHAT_MESSAGE_TYPE type)
		{
			// SE
			G.audioManager.PlaySE(eSEID.SE_UI_PAGE_TAB_01, eSOUNDPRIORITY.SYSTEM_SE);

			// Only forwards the request; the tab changes when ChatTask calls back OnSwitchTab.
			G.taskScheduler.SendMessage(TaskType.ChatTask, (ushort)eChatMessage.PUSH_TAB, type);
		}
		
		/// <summary>
		/// タブ切り替え
		/// </summary>
		/// <param name="type"></param>
		public void OnSwitchTab(eCHAT_MESSAGE_TYPE type)
		{
			ActiveChatType = type;
			m_PnlChatComponent.SwitchLog(type);
			m_PnlChatPresetComponent.SwitchTab(type);

			// In battle mode with the full log hidden, alerts stay lit even on the visible tab,
			// matching the rule in OnMessageReceive.
			if(!m_PnlChatComponent.IsBatttleModeAndFullLogDisable)
			{
				m_PnlChatComponent.SetAlert(type, false);
				m_PnlChatPresetComponent.SetAlert(type, false);
			}
		}

		/// <summary>
		/// チャンネル設定
		/// </summary>
		/// <param name="number"></param>
		private void OnSubmitChannelChange(uint number)
		{
			// 決定音再生
			G.audioManager.PlaySE(eSEID.SE_UI_DECIDE_01, eSOUNDPRIORITY.SYSTEM_SE);

			// 入力された値を変更
			if (GlobalDefine.ZERO < number && number <= Constants.CHAT_CHANNEL_ID_MAX)
			{
				// Only values above GlobalDefine.ZERO and up to Constants.CHAT_CHANNEL_ID_MAX go
				// to ChatTask. Anything else restores the display to m_channelid, which is changed
				// only by SetChannelID.
				G.taskScheduler.SendMessage(TaskType.ChatTask, (ushort)eChatMessage.CHAT_CHANGE_CHANNEL, number);
			}
			else
			{
				// 元のテキストに戻す
				m_PnlChatComponent.SetChanngel(m_channelid);
			}
		}

		/// <summary>
		/// チャット「開く」ボタン
		/// </summary>
		private void OnOpenFullChat()
		{
			// チャット欄を開く
			// SE
			G.audioManager.PlaySE(eSEID.SE_UI_PAGE_TAB_01, eSOUNDPRIORITY.SYSTEM_SE);
			// Opening the full log counts as reading the tab, so both panels clear its alert.
			m_PnlChatComponent.OpenFullChat(ActiveChatType);
			m_PnlChatComponent.SetAlert(ActiveChatType, false);
			m_PnlChatPresetComponent.SetAlert(ActiveChatType, false);
		}

		/// <summary>
		/// チャット「閉じる」ボタン
		/// </summary>
		private void OnCloseFullChat()
		{
			// SE
			G.audioManager.PlaySE(eSEID.SE_UI_PAGE_TAB_01, eSOUNDPRIORITY.SYSTEM_SE);
			// チャット欄を閉じる
			m_PnlChatComponent.CloseFullChat(ActiveChatType);
		}

		/// <summary>
		/// チャット表示切り替え
		/// </summary>
		/// <param name="flag"></param>
		public void SetActive(bool flag)
		{
			m_PnlChatComponent.gameObject.SetActive(flag);
		}
		
		/// <summary>
		/// メッセージを受け取った
		/// </summary>
		/// <param name="message"></param>
		public void OnMessageReceive(ChatMessageData message)
		{
			// Messages from blocked friend codes are dropped before logging, so they add no log
			// entry and raise no alert.
			var f = message.FriendCode;
			if(G.BlockListModel.IsBlockUser(f))
			{
				return;
			}

			// 表示中のタブでなければアラート表示
			if (ActiveChatType != message.Type)
			{
				// ログを追加して
				m_PnlChatComponent.AddMessage(message);

				// アラート表示
				m_PnlChatComponent.SetAlert(message.Type, true);
				// Both panels keep their own alert marks, so each one is set.
				m_PnlChatPresetComponent.SetAlert(message.Type, true);
			}
			else
			{
				m_PnlChatComponent.AddMessage(message);

				// バトル中かつ、FullLogが非表示中にメッセージが来たらアラート表示
				if(m_PnlChatComponent.IsBatttleModeAndFullLogDisable)
				{
					m_PnlChatComponent.SetAlert(message.Type, true);
					m_PnlChatPresetComponent.SetAlert(message.Type, true);
				}
			}
		}

		/// <summary>
		/// websocket内部イベントを表示する
		/// </summary>
		/// <param name="eventid"></param>
		public void OnWebSocketEventMessage(WebSocketClient.eSocketEvent eventid)
		{
			DateTime now = DateTime.Now;
			ChatMessageData message = null;
			switch(eventid)
			{
			case WebSocketClient.eSocketEvent.CONNECT:
				// Each event builds a SOCKET_LOG entry with an empty sender and zero ids, filled
				// with a table text that takes the current channel id. Event ids other than these
				// three leave message null, so nothing is logged.
				message = new ChatMessageData((eCHAT_MESSAGE_TYPE)(byte)eCHAT_TYPE.SOCKET_LOG, string.Empty, string.Empty, (uint)0, (uint)0, Tables.String.Format((uint)eText_CHAT.WEBSOCKT_CONNECT, m_channelid), now.DateTimeToUnixTime());
				break;
			case WebSocketClient.eSocketEvent.RECONNECT:
				message = new ChatMessageData((eCHAT_MESSAGE_TYPE)(byte)eCHAT_TYPE.SOCKET_LOG, string.Empty, string.Empty, (uint)0, (uint)0, Tables.String.Format((uint)eText_CHAT.WEBSOCKT_RECONNECT, m_channelid), now.DateTimeToUnixTime());
				break;
			case WebSocketClient.eSocketEvent.DISCONNECT:
				message = new ChatMessageData((eCHAT_MESSAGE_TYPE)(byte)eCHAT_TYPE.SOCKET_LOG, string.Empty, string.Empty, (uint)0, (uint)0, Tables.String.Format((uint)eText_CHAT.WEBSOCKT_DISCONNECT, m_channelid), now.DateTimeToUnixTime());
				break;
			}
			// Socket status lines appear only while the panel is in lobby mode.
			if(m_PnlChatComponent.IsLobbyMode && message != null)
			{
				m_PnlChatComponent.AddMessage(message);
			}
		}

		/// <summary>
		/// 後片付け
		/// </summary>
		public void Release()
		{
			// Destroys every panel this view loaded; the component fields still point at them
			// afterwards.
			m_UIManager.cleanUp();
		}
		
		/// <summary>
		/// ログを掃除する
		/// </summary>
		public void CleanLogs()
		{
			m_PnlChatComponent.CleanMessages();
		}
		
		/// <summary>
		/// 指定したタブのログを掃除する
		/// </summary>
		public void CleanLog(eCHAT_MESSAGE_TYPE type)
		{
			m_PnlChatComponent.CleanMessages(type);
		}
		
		/// <summary>
		/// レベルに応じた初期チャンネルIDを設定する
		/// </summary>
		public void SetChannelID(uint channelid)
		{
			// Both panels and the fallback id are updated together, so a rejected channel input
			// later shows this value.
			m_PnlChatComponent.SetChanngel(channelid);
			m_PnlChatPresetComponent.SetChannel(channelid);
			m_channelid = channelid;
		}

		/// <summary>
		/// チャンネル変更をロック
		/// </summary>
		/// <param name="isLock"></param>
		public void SetChannelLock(bool isLock)
		{
			m_PnlChatComponent.SetChannelLock(isLock);
		}

		/// <summary>
		/// 指定したタブのロック状態切り替え
		/// </summary>
		public void SetLockTab(eCHAT_MESSAGE_TYPE type, bool isLock)
		{
			m_PnlChatPresetComponent.SetLockTab(type, isLock);
			m_PnlChatComponent.SetLockTab(type, isLock);
			
			if(isLock)
			{
				// Locking a tab also empties its log in the general panel; unlocking keeps
				// whatever log remains.
				m_PnlChatComponent.CleanMessages(type);
			}
		}

		/// <summary>
		/// 指定したタブがロックされているか
		/// </summary>
		public bool IsTabLocked(eCHAT_MESSAGE_TYPE type)
		{
			// A tab counts as locked only when both panels report it locked.
			return m_PnlChatPresetComponent.IsTabLocked(type) && m_PnlChatComponent.IsTabLocked(type);
		}
		
		/// <summary>
		/// ﾎﾜｲｽﾄﾞｸﾘｯｸ先選択UI
		/// </summary>
		/// <returns></returns>
		private bool MakeWhisperTargetUI()
		{
			m_PnlWhisper = m_UIManager.addPanel(@"UI/Common/Component/pre_Pnl_ChatPlayerSelect");
			if (m_PnlWhisper == 0)
			{
				TriLogger.Log("pre_Pnl_ChatPlayerSelect load error");
				return false;
			}
			m_WhisperChatComponent = m_UIManager.getTransform(m_PnlWhisper).gameObject.AddComponent<WhisperChatTargetListComponent>();
			m_WhisperChatComponent.OnPushClose = CloseWhisperTarget;
			m_WhisperChatComponent.OnPushRefresh = PushUpdateWhisperTarget;
			m_WhisperChatComponent.OnPushTarget = ChoiceWhisperTarget;
			// The picker starts hidden and appears only through OpenWhisperTarget.
			m_UIManager.setActive(m_PnlWhisper, false);

			return true;
		}

		/// <summary>
		/// ﾎﾜｲｽﾄｸﾘｯｸ先を設定ボタンが押された
		/// </summary>
		private void OpenWhisperTarget()
		{
			// SE
			G.audioManager.PlaySE(eSEID.SE_UI_DECIDE_01, eSOUNDPRIORITY.SYSTEM_SE);
			
			// UIを開く
			m_WhisperChatComponent.Open(() =>
			                            {
				// The picker receives a callback that refreshes its list from the server.
				UpdateWhisperTarget();
			});
		}

		/// <summary>
		/// ﾎﾜｲｽﾄﾞｸﾘｯｸ先選択UIの閉じるボタンが押された
		/// </summary>
		private void CloseWhisperTarget()
		{
			// SE
			G.audioManager.PlaySE(eSEID.SE_UI_CANCEL_02, eSOUNDPRIORITY.SYSTEM_SE);
			
			// UIを閉じる
			m_WhisperChatComponent.Close();
		}

		/// <summary>
		/// ﾎﾜｲｽﾄﾞｸﾘｯｸ先選択UIの更新ボタンが押された
		/// </summary>
		private void PushUpdateWhisperTarget()
		{
			// SE
			G.audioManager.PlaySE(eSEID.SE_UI_DECIDE_01, eSOUNDPRIORITY.SYSTEM_SE);

			UpdateWhisperTarget();
		}

		/// <summary>
		/// ﾎﾜｲｽﾄﾞｸﾘｯｸ先が選択された
		/// </summary>
		private void ChoiceWhisperTarget(string targetFriendCode, string playerName)
		{
			// SE
			G.audioManager.PlaySE(eSEID.SE_UI_DECIDE_01, eSOUNDPRIORITY.SYSTEM_SE);
			
			// ﾀｰｹﾞｯﾄを登録
			G.taskScheduler.SendMessage(TaskType.ChatTask, (ushort)eChatMessage.CHAT_SET_WHISPER_TARGET, targetFriendCode);
			
			// 入力欄のテキストを変更
			m_PnlChatComponent.SetWhisperTarget(playerName);
			(m_WhisperChatComponent as WhisperChatTargetListComponent).Close();
		}

		/// <summary>
		/// ﾎﾜｲｽﾄﾞｸﾘｯｸ先を更新
		/// </summary>
		private void UpdateWhisperTarget()
		{
			// Asks the server for the friend list; MakeWhisperTargetList builds the picker list
			// when the response arrives.
			RequestApiFriendshipList(MakeWhisperTargetList);
		}

		/// <summary>
		/// ﾎﾜｲｽﾄｸﾘｯｸ先一覧を作成
		/// </summary>
		private void MakeWhisperTargetList(List<Friend> friends)
		{
			// The list puts active room members who are not friends first, then active friends. If
			// no QuestTask exists, only friends are listed.
			List<WhisperPlayerData> datas = new List<WhisperPlayerData>();
			
			QuestTask task = G.taskScheduler.GetTask(TaskType.QuestTask) as QuestTask;
			if (task != null) 
			{
				var members = task.GetRoomMemberInfo(IsActiveMember);
				// Sorted by LastActionTime, newest first: a member who acted 1 minute ago comes
				// before one who acted 2 minutes ago.
				members.Sort((x, y) => (int)(y.LastActionTime.Ticks - x.LastActionTime.Ticks));

				//フレンドリストにいる’クエスト内員’を削除してしまう
				members.RemoveAll((item) => friends.Exists((friend) => friend.FriendCode == item.FriendCode) || item.FriendCode == G.UserInfo.FriendCode);
				
				// 共同ﾌﾟﾚｲﾔｰからコメント表示プレイヤーを取得
				for (int i = 0; i < WhisperCommomPlayerMax; i++) 
				{
					if (members.Count <= i) 
					{
						break;
					}
					var info = members[i];
					// フレンドの場合は含まない
					if(!friends.Exists((item) => item.FriendCode == info.FriendCode))
					{
						// Room members are marked not friend and not same guild.
						datas.Add(new WhisperPlayerData(info.FriendCode, info.exterior.userName, info.exterior.hairCode, info.exterior.faceCode, false, false));
					}
				}
			}

			// フレンドリストからアクティブユーザーのみ抽出
			friends.RemoveAll((item) => !IsActiveMember(item.LatestLoggedInAt.UnixTimeToDateTime()));
			
			// フレンド情報からコメント表示プレイヤーを取得
			for (int i = 0; i < WhisperCommomFriendMax; i++)
			{
				if (friends.Count <= i) 
				{
					break;
				}
				// Friends take their appearance from their Leader entry and are marked as friends.
				datas.Add(new WhisperPlayerData(friends[i].FriendCode, friends[i].Name, (uint)friends[i].Leader.HairCode, (uint)friends[i].Leader.FaceCode, true, false));
			}
			
			// 取得したﾌﾟﾚｲﾔｰ情報からUIを更新
			(m_WhisperChatComponent as WhisperChatTargetListComponent).SetTargetPlayers(datas);
		}

		/// <summary>
		/// アクティブメンバーの条件
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		private bool IsActiveMember(QuestTask.RoomMemberInfo info)
		{
			return IsActiveMember(info.LastActionTime);
		}
		private bool IsActiveMember(DateTime lastActionTime)
		{
			// Active means less than 3 minutes since the last action by game time: 2m59s
			// qualifies, 3m00s does not.
			return (G.gameDateTime.Now - lastActionTime).TotalMinutes < 3;
		}

		public void SetWhisperTarget(string targetName)
		{
			m_PnlChatComponent.SetWhisperTarget(targetName);
			m_PnlChatPresetComponent.SetWhisperTarget(targetName);
		}
		
		/// <summary>
		/// サーバからフレンド情報取得
		/// </summary>
		private void RequestApiFriendshipList(System.Action<List<Friend>> onComplete)
		{
			// On success the parsed friend list goes to onComplete. On error the picker closes and
			// onComplete is never called.
			ApiFriendshipList api = new ApiFriendshipList();
			api.Initialize(Tables.ApiErrorConfig.eSCREENID.CHAT_FOR_NO_BATTLE,
			               (data) => { ApiFriendshipListComplete(data, onComplete); },
			               ApiFriendshipListError);
			WebRequestManager.WebRequest(api);
		}

		private void ApiFriendshipListComplete(ApiBase data, System.Action<List<Friend>> onComplete)
		{
			ApiFriendshipList result = data as ApiFriendshipList;
			// Passes the response's Friends list straight on; MakeWhisperTargetList then changes
			// that same list.
			onComplete(result.ApiResponse.Value.Friends);
		}

		private void ApiFriendshipListError(ApiBase data, Tables.ApiErrorConfig.eACTION selectedAction)
		{
			CloseWhisperTarget();
		}

		/// <summary>
		/// チャットプリセット初期化
		/// </summary>
		/// <returns></returns>
		public bool InitializePresetUI()
		{
			m_PnlChatPreset = m_UIManager.addPanel(@"UI/Chat/Component/pre_Pnl_ChatPreset");
			if (m_PnlChatPreset == 0)
			{
				TriLogger.Log("pre_Pnl_ChatPreset prefab none");
				return false;
			}
			// The preset panel reuses the same submit, channel, tab and whisper handlers as the
			// general panel, so both routes behave the same.
			m_PnlChatPresetComponent = m_UIManager.getTransform(m_PnlChatPreset).gameObject.AddComponent<PresetChatComponent>();
			m_PnlChatPresetComponent.OnInputFreeWord = OnSubmitFreeWord;
			m_PnlChatPresetComponent.OnSubmitChannelChange = OnSubmitChannelChange;
			m_PnlChatPresetComponent.OnPushTab = OnPushTab;
			m_PnlChatPresetComponent.OnPushPresetOpen = SwitchPresetOpenClose;
			m_PnlChatPresetComponent.OnPushPlayerSelect = OpenWhisperTarget;
			
			SetActiveChatButton(false);

			return true;
		}

		/// <summary>
		/// Chat button state requested by game code, kept apart from menu overrides so it can be
		/// restored when the menu closes.
		/// </summary>
		private bool IsActiveChatButttonFromGame = false;
		/// <summary>
		/// チャットボタンを無効化する。また、一部の子UIを閉じる
		/// </summary>
		public void SetActiveChatButton(bool flag)
		{
			IsActiveChatButttonFromGame = flag;

			// While OptionTask runs, only the stored flag changes and the preset panel is left
			// untouched.
			if(G.taskScheduler.IsTask(TaskType.OptionTask) == false)
			{
				m_PnlChatPresetComponent.SetActiveButton(flag);

				if(!flag)
				{
					this.PresetClose();
				}
			}
		}

		/// <summary>
		/// （メニューを開く閉じる）でチャットのアクティブを変更する
		/// </summary>
		/// <param name="isOpen">メニューが開いているか</param>
		public void UpdateChatButtonFromMenu(bool isOpen)
		{
			// An open menu always disables the button. A closed menu restores the game's last
			// request: for example, the game sets true, opening the menu gives false, and closing
			// it gives true again.
			bool isActive = false;
			if(!isOpen)
			{
				isActive = IsActiveChatButttonFromGame;
			}
			else
			{
				isActive = false;
			}

			m_PnlChatPresetComponent.SetActiveButton(isActive);
			
			if(!isActive)
			{
				this.PresetClose();
			}
		}

		/// <summary>
		/// チャットボタンが無効にされているか
		/// </summary>
		public bool IsDisableChatButton()
		{
			// Returns the inverse of the component's active state.
			return !m_PnlChatPresetComponent.IsActiveChatButton();
		}

		/// <summary>
		/// 吹き出しボタンの表示をかえる
		/// </summary>
		public void ChangeSerifButton(ePRESETTYPE type)
		{
			m_PnlChatPresetComponent.ChangeSerifButton(type);
		}

		/// <summary>
		/// プリセットの開閉切り替え
		/// </summary>
		private void SwitchPresetOpenClose()
		{
			// The real toggle runs as the callback of the CHAT feature-guide check.
			FeatureGuideTask.CheckAndOpenFeatureGuide(FeatureGuideTask.eGUIDEID.CHAT, _OnPushPresetOpen);
		}
		
		private void _OnPushPresetOpen()
		{
			// SE
			G.audioManager.PlaySE(eSEID.SE_UI_PAGE_TAB_01, eSOUNDPRIORITY.SYSTEM_SE);

			// プリセットの表示切り替え
			if(m_PnlChatPresetComponent.IsOpend)
			{
				m_PnlChatPresetComponent.Close();

				m_PnlChatComponent.ShowTab(true);
			}
			else
			{
				m_PnlChatPresetComponent.Open(ActiveChatType);

				m_PnlChatComponent.ShowTab(false);
			}
		}

		/// <summary>
		/// プリセットを閉じる
		/// </summary>
		public void PresetClose()
		{
			// Does nothing when the preset panel is already closed, so it is safe to call on every
			// disable.
			if(m_PnlChatPresetComponent.IsOpend)
			{
				m_PnlChatPresetComponent.PresetClose();

				m_PnlChatComponent.ShowTab(true);
			}
		}
	}
}
