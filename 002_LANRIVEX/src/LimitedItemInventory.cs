/*
 * Caches limited items by id. Both update methods upsert, so a repeated id keeps the latest entry
 * and items absent from the list are left untouched.
 */
using System.Collections.Generic;
using LANRIVEX.Api;

public class LimitedItemInventory
{
    private Dictionary<int, LimitedItem> Items = new Dictionary<int, LimitedItem>();
    public LimitedItemInventory()
    {

    }

    public void UpdateInventory(List<LimitedItem> items)
    {
        foreach (LimitedItem item in items)
        {
            if (Items.ContainsKey(item.Id))
            {
                Items[item.Id] = item;
            }
            else
            {
                Items.Add(item.Id, item);
            }
        }
    }

    public void AddInventory(List<LimitedItem> items)
    {
        foreach (LimitedItem item in items)
        {
            if (Items.ContainsKey(item.Id))
            {
                Items[item.Id] = item;
            }
            else
            {
                Items.Add(item.Id, item);
            }
        }
    }

    public LimitedItem Get(uint id)
    {
        // Ids are stored as int, so the uint argument is cast before the lookup.
        var key = (int)id;
        if (Items.ContainsKey(key) == false)
        {
            // A missing id returns a new default LimitedItem, never null.
            return new LimitedItem();
        }
        else
        {
            return Items[key];
        }
    }
}
