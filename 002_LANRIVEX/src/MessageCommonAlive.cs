/// <summary>
/// 常駐する共通タスク (TaskType.COMMON) へのメッセージ
/// </summary>
public static class MessageCommonAlive
{
    public enum KEY : ushort
    {
        /// <summary>バトルのキャラクタを描くレイヤーの切り替え (param は bool)</summary>
        BATTLE_CHARACTER_LAYER_CALL = 1,
    }
}
