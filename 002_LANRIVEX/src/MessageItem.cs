using LANRIVEX.Api;

/// <summary>
/// 運営メッセージ(受け取り箱)の一通を表示用にまとめたもの: the server message and the name of what it
/// gives, read from the master data of its item type.
/// </summary>
public class MessageItem
{
	public ulong Id { get; private set; }
	public Message.MessageItemType ItemType { get; private set; }
	public uint MasterId { get; private set; }
	public int Quantity { get; private set; }
	public string Title { get; private set; }
	/// <summary>受け取り期限 (unix time)</summary>
	public long ExpiredAt { get; private set; }

	public MessageItem( Message message )
	{
		Id = message.Id;
		ItemType = message.ItemType;
		MasterId = (uint)message.MasterId;
		Quantity = message.Quantity;
		Title = message.Title;
		ExpiredAt = message.ExpiresAt;
	}

	/// <summary>
	/// 受け取るものの名前 (empty when the master data has no such entry)
	/// </summary>
	public string ItemName
	{
		get
		{
			switch( ItemType )
			{
			case Message.MessageItemType.Item:
				return new LANRIVEX.Tables.Item( MasterId ).name_str_id;
			case Message.MessageItemType.Jewel:
				return new LANRIVEX.Tables.Jewel( (ushort)MasterId ).name;
			case Message.MessageItemType.FreeCp:
				return EtcItemName( EtcItemData.Stone.IdForFree );
			case Message.MessageItemType.Gold:
				return EtcItemName( EtcItemData.Gold.ItemId );
			default:
				return EtcItemName( MasterId );
			}
		}
	}

	static string EtcItemName( uint id )
	{
		EtcItemData data = EtcItemData.Get( id );
		return data != null ? data.name_str_id : string.Empty;
	}
}
