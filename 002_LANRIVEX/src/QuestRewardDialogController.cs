/*
 * Builds the reward dialog for a stage. Gem drops come straight from the stage's gem field.
 * Stage-clear items come from three table fields and region drops from two; each group is merged
 * without repeating an item id, sorted by rarity, and cut to 5 and 10 ids. The dialog's close
 * button plays sound 1001 and closes it. OnInitialize must run before Open.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Tables;

public class QuestRewardDialogController : QuestListController.IStageSelectController
{
    private UIManager m_UIManager = null;

    private QuestRewardDialogComponent rewardDialogComponent = null;

    /// <summary>
    /// These are caps on how many item ids each reward row shows, applied in FilterRewardItems.
    /// </summary>
    private static readonly int ClearItemViewMax = 5;
    private static readonly int DropItemViewMax = 10;

    public void OnInitialize()
    {
        m_UIManager = new UIManager();
        ushort panelId = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_RewardDialog");
        if (panelId == 0)
        {
            TriLogger.Log("pre_Pnl_RewardDialog load error");
            return;
        }
        rewardDialogComponent = m_UIManager.getTransform(panelId).gameObject.AddComponent<QuestRewardDialogComponent>();
        rewardDialogComponent.OnClose = onClose;
    }

    private void onClose()
    {
        G.audioManager.PlaySE(1001, eSOUNDPRIORITY.SYSTEM_SE);
        Close(null);
    }

    public void Open(StageData stage)
    {
        List<JewelDrop> clearDrops = JewelDrop.GetStageDropItems(stage.drop_gem);
        List<ItemDrop> clearItems = new List<ItemDrop>();
        // Each call appends the pickup items from one field whose item_id is not already present.
        // For example, if field 1 yields ids 5 and 7 and field 2 yields 7 and 9, the list ends as
        // 5, 7, 9.
        clearItems = ItemDropToItemId(clearItems, ItemDrop.GetStageClearDropItems(stage.drop_stageclear1));
        clearItems = ItemDropToItemId(clearItems, ItemDrop.GetStageClearDropItems(stage.drop_stageclear2));
        clearItems = ItemDropToItemId(clearItems, ItemDrop.GetStageClearDropItems(stage.drop_stageclear3));
        List<uint> ShowClearItemDroppool = FilterRewardItems(clearItems, ClearItemViewMax);

        List<ItemDrop> dropItems = new List<ItemDrop>();
        dropItems = ItemDropToItemId(dropItems, ItemDrop.GetStageRegionDropItems(stage.drop_id1));
        dropItems = ItemDropToItemId(dropItems, ItemDrop.GetStageRegionDropItems(stage.drop_id2));
        List<uint> ShowDroppool = FilterRewardItems(dropItems, DropItemViewMax);

        rewardDialogComponent.Setup(clearDrops, ShowClearItemDroppool, ShowDroppool);
        rewardDialogComponent.Open(null);
    }

    /// <summary>
    /// The passed list is changed in place and returned, so the reassignments at the call sites
    /// keep the same reference. When the list is empty, every chosen item is added without a
    /// duplicate check.
    /// </summary>
    private List<ItemDrop> ItemDropToItemId(List<ItemDrop> showPickupItems, List<ItemDrop> tableItems)
    {
        if (showPickupItems.Count == 0)
        {
            showPickupItems.AddRange(ItemDrop.ChoicePickupItem(tableItems));
        }
        else
        {
            List<ItemDrop> JustItems = ItemDrop.ChoicePickupItem(tableItems);
            foreach (var justItem in JustItems)
            {
                if (showPickupItems.Exists((ItemDrop item) =>
                {
                    return item.item_id == justItem.item_id;
                }))
                {
                    continue;
                }
                showPickupItems.Add(justItem);
            }
        }
        return showPickupItems;
    }

    private List<uint> FilterRewardItems(List<ItemDrop> items, int limit)
    {
        // Sorts in place by descending rarity. The byte difference is computed as an int, so it
        // cannot wrap. List.Sort is unstable, so the order among equal rarities is not fixed.
        items.Sort((ItemDrop x, ItemDrop y) =>
        {
            var xRarity = GetRatiry(x);
            var yRarity = GetRatiry(y);
            return yRarity - xRarity;
        });

        List<uint> drops = new List<uint>();
        // Takes the first limit ids from the sorted list, or fewer when the list is shorter. With
        // 12 drop items and a limit of 10, the 10 rarest are kept.
        for (int i = 0; i < limit && i < items.Count; i++)
        {
            drops.Add(items[i].item_id);
        }
        return drops;
    }

    /// <summary>
    /// Stacked items take their rarity from EtcItemData; any other id is built into an Item and
    /// uses its DisplayRarity.
    /// </summary>
    private byte GetRatiry(ItemDrop dropItem)
    {
        if (dropItem.item_id.IsStackedItem())
        {
            var EtcItem = EtcItemData.Get(dropItem.item_id);
            return EtcItem.rarity;
        }
        else
        {
            var equipItem = new Item(dropItem.item_id);
            return equipItem.DisplayRarity;
        }
    }

    public void Close(System.Action onTweenEnd)
    {
        rewardDialogComponent.Close(onTweenEnd);
    }

    public void OnRelease()
    {
        m_UIManager.cleanUp();
    }
}
