/// <summary>
/// 進化に必要な素材ひとつ (ItemId 0 is an empty slot)
/// </summary>
public class EvolveItemData
{
	public uint ItemId { get; private set; }
	public uint Count { get; private set; }

	public EvolveItemData( uint itemId, uint count )
	{
		ItemId = itemId;
		Count = count;
	}
}
