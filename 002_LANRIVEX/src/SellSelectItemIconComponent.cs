/*
 * Makes a sell-screen item icon that treats equipped or guarded items as unsellable: those are
 * shown covered and their taps post nothing. Sellable items post ITEM_TAP to the ItemSell task.
 */
using LANRIVEX;
using LANRIVEX.Task;
using UnityEngine;

public class SellSelectItemIconComponent : RecyclableItemIconComponent
{
    private bool IsEnableItem
    {
        get{ return currentItemInfo.IsEquiped() == false && currentItemInfo.IsItemGuarded == false; }
    }

    protected override void OnReplaceItemIcon()
    {
        this.Icon.OnTapItemButton = this.OnItemButton;
        this.SetEnableButton(this.Icon.currentItemInfo);
    }
    
    protected void SetEnableButton(ItemInfo info)
    {
        this.Icon.SetCoverSprite(IsEnableItem == false);
    }

    public void OnItemButton(ItemInfo info)
    {
        if(this.IsEnableItem)
            G.taskScheduler.PostMessage(TaskType.ItemSell, (ushort)eTaskEventID.ITEM_TAP, info);
    }

    /// <summary>
    /// Unsellable icons stay covered whatever the flag; only sellable ones toggle with it.
    /// </summary>
    public void SetUnSelectableMode(bool isFull)
    {
        if(IsEnableItem == false)
            return;

        this.Icon.SetCoverSprite(isFull);
    }
}
