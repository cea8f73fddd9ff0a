/// <summary>
/// ステージタスク (バトル) へのメッセージ
/// </summary>
public enum GameMessageID2 : ushort
{
    /// <summary>バトルサーバーにつながった (ServerPear)</summary>
    JOIN = 10000,
    /// <summary>バトルサーバーとの接続が切れた (ServerPear)</summary>
    GAMEEND_FORCE = 10001,
    /// <summary>バトルチャットを送る (ChatTask から、param は文字列)</summary>
    SEND_COMMENT = 10002,
    /// <summary>バトルチャットを受けた (param は ReceiveChatMessageArgument)</summary>
    FORM_COMMENT = 10003,
}

/// <summary>
/// ServerPear がステージタスクへ送る接続の知らせ (アリーナでの名前)
/// </summary>
public enum NETWORK_POSTMESSAGE : ushort
{
    RECONNECT_RESPONSE = (ushort)GameMessageID2.JOIN,
    INTER_ERROR = (ushort)GameMessageID2.GAMEEND_FORCE,
}
