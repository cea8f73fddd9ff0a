/*
 * Holds a base item id and its material ids, and replaces a null material list with an empty one.
 */
using System.Collections.Generic;

public class ItemEnhanceData
{
    public ItemEnhanceData(ulong baseItemId, List<ulong> materialIds)
    {
        BaseItemId  = baseItemId;
        MaterialIds = materialIds ?? new List<ulong>();
    }

    public ulong       BaseItemId  { get; private set; }
    public List<ulong> MaterialIds { get; private set; }
}
