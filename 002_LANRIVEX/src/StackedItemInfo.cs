/*
 * Holds the master id and count of one kind of stacked item, built directly or from an API
 * StackedItem.
 */
using LANRIVEX.Tables;

/// <summary>
/// 重ねて持つアイテム一種類の所持数。
/// </summary>
public class StackedItemInfo
{
    public StackedItemInfo( uint masterStackedItemId, uint count )
    {
        MasterStackedItemId = masterStackedItemId;
        Count = count;
    }

    public StackedItemInfo( LANRIVEX.Api.StackedItem item )
        : this( (uint)item.MasterStackedItemId, (uint)item.Count )
    {
    }

    public uint MasterStackedItemId { get; private set; }

    /// <summary>
    /// Count can be changed after construction; the master id cannot.
    /// </summary>
    public uint Count { get; set; }

    public EtcItemData Master
    {
        // Looks the master up again on every read.
        get { return EtcItemData.Get( MasterStackedItemId ); }
    }

    public override string ToString()
    {
        // For example, "5:3" means id 5, count 3.
        return MasterStackedItemId + ":" + Count;
    }
}
