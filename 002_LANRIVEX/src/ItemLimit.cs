/// <summary>
/// Answers inventory limits: whether the item count can still grow, how many of one item id may
/// stack (categories are checked in a fixed order, so the first match wins, else a default cap),
/// and the jewel cap.
/// </summary>
public class ItemLimit
{
    public ItemLimit()
    {

    }

    public int Item { set; get; }

	public bool IsItemExtendable
	{
		get
		{
			// True only while the count is below the initial size plus the releasable size; at
			// that sum or above, no more extension is allowed.
			return this.Item < Constants.ITEM_INVENTORY_RELEASABLE_SIZE + Constants.ITEM_INVENTORY_INITIAL_SIZE;
		}
	}
	
	public uint Stack(uint id)
	{
		if (EtcItemData.IsGoldType(id))
		{
			return Constants.STACKED_ITEM_MAXIMUM_GOLD;
		}
		
		if (EtcItemData.IsStoneType(id))
		{
			return Constants.STACKED_ITEM_MAXIMUM_FREE_STONE;
		}
		
		if (EtcItemData.IsMonolithType(id))
		{
			return Constants.STACKED_ITEM_MAXIMUM_MONOLITH;
		}
		
		if (EtcItemData.IsStotePointType(id))
		{
			return Constants.STACKED_ITEM_MAXIMUM_STORE_POINT;
		}
		
		if (EtcItemData.IsEvolveItem(id))
		{
			return Constants.STACKED_ITEM_MAXIMUM_EVOLUTION_MATERIAL;
		}
		
		if (EtcItemData.IsRevengePointType(id))
		{
			return Constants.STACKED_ITEM_MAXIMUM_REVENGE_POINT;
		}

		return Constants.STACKED_ITEM_MAXIMUM_DEFAULT;
	}
	
	public int Jewel
	{
		get
		{
			return Constants.JEWEL_MAXIMUM;
		}
	}
}
