using LANRIVEX.Task;

/// <summary>
/// バトルからチャットタスクへのメッセージ。値は ChatTask の MessageID_*
/// </summary>
public enum ChatMessageID2 : ushort
{
    /// <summary>ロビーのチャットにつなぐ</summary>
    STOP = ChatTask.MessageID_ChatConnect,
    /// <summary>ロビーのチャットに戻す</summary>
    CLOSE = ChatTask.MessageID_SetLobbyChatMode,
    /// <summary>バトルのチャットにする</summary>
    START = ChatTask.MessageID_SetBattleChatMode,
    /// <summary>タブを切り替える (param は eCHAT_MESSAGE_TYPE)</summary>
    OFF_CHATTING = ChatTask.MessageID_ChangeChatTab,
    /// <summary>バトルチャットを表示する (param は BattleChatMessageArgument)</summary>
    RECIEVEIN = ChatTask.MessageID_AddBattleMessage,
    /// <summary>チャットボタンの表示 (param は bool)</summary>
    ON_CHATRAID = ChatTask.MessageID_SetActiveChat,
    /// <summary>チャットログの表示 (param は bool)</summary>
    ON_CHATTING = ChatTask.MessageID_SetActiveChatLog,
    /// <summary>定型文の種類 (param は ePRESETTYPE)</summary>
    SET_RAIDCHAT_PRESET = ChatTask.MessageID_ChangePresetChatMode,
    /// <summary>バトルのルームに入った (param は ChatJoinRoomArgument)。バトルチャットはバトルサーバーを通るので、チャットタスクは受けない</summary>
    JOIN_CHATROOM = 10017,
}

/// <summary>
/// チャット画面からチャットタスクへのメッセージ。値は ChatTask の MessageID_*
/// </summary>
public enum eChatMessage : ushort
{
    /// <summary>param は ChatMessageArgument</summary>
    CHAT_SUBMIT = ChatTask.MessageID_SendMessageToCurrentTab,
    /// <summary>param は eCHAT_MESSAGE_TYPE</summary>
    PUSH_TAB = ChatTask.MessageID_ChangeChatTab,
    /// <summary>param はチャンネル番号 (uint)</summary>
    CHAT_CHANGE_CHANNEL = ChatTask.MessageID_ChangeChannel,
    /// <summary>param はフレンドコード</summary>
    CHAT_SET_WHISPER_TARGET = ChatTask.MessageID_SetWhisperTarget,
}

/// <summary>
/// チャットに出す WebSocket の記録の種類
/// </summary>
public enum eCHAT_TYPE : byte
{
    SOCKET_LOG = (byte)eCHAT_MESSAGE_TYPE.SYSTEM_NOTICE,
}

/// <summary>
/// チャットの文言 (String テーブルの ID)。{0} はチャンネル番号
/// </summary>
public enum eText_CHAT : uint
{
    WEBSOCKT_CONNECT = 330690,
    WEBSOCKT_RECONNECT = 330691,
    WEBSOCKT_DISCONNECT = 330692,
}
