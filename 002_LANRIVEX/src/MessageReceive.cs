/*
 * Copies one receive result from the server into read-only properties, casting its id to uint and
 * keeping the item object it returned.
 */
using LANRIVEX.Api;

/// <summary>
/// 運営メッセージの受け取り結果一件。Error が空なら受け取れた("limited": 受け取り先が満杯、"expired": 期限切れ)。
/// </summary>
public class MessageReceive
{
    public MessageReceive( MessageReceivedResult result )
    {
        Id = (uint)result.Id;
        Error = result.Error;
        AbstractItem = result.AbstractItem;
    }

    public uint Id { get; private set; }

    public string Error { get; private set; }

    public AbstractItem AbstractItem { get; private set; }
}
