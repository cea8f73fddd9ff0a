/*
 * Plays the reward step of the battle result sequence. Open adds one icon cell to the grid for
 * each item, stacked item and jewel, and marks items of rarity SR or higher for pickup. After the
 * open tween, Progress waits for OK or a tap. It then runs one pickup step per marked item, one
 * after another, through the Pickup factory, and finally sets IsDone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Controller;
using LANRIVEX.Task;

/// <summary>
/// リザルト画面：報酬Component. It lists the items, stacked items and jewels won, waits for OK
/// (or a tap), then shows each rare item on the pickup panel.
/// </summary>
public class BattleResultRewardComponent : BattleResultProgressComponent
{
    private enum eANIMATION
    {
        OPEN,
        CLOSE,
    }

    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
    private UIGrid itemGrid;
    private UIButton okButton;
    /// <summary>
    /// Set by the OK button; read by Progress.
    /// </summary>
    private bool isOk;
    /// <summary>
    /// Items of SR rarity or higher, in reward order, each shown later on its own pickup panel.
    /// </summary>
    private List<ItemInfo> pickupItems = new List<ItemInfo>();

    /// <summary>
    /// Makes the pickup step that shows one rare item.
    /// </summary>
    public Func<IResultProgressComponent> Pickup;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "grid":
                itemGrid = obj.obj.GetComponent<UIGrid>();
                // Clears the grid's existing children at setup, so it starts empty before AddIcon
                // fills it.
                itemGrid.gameObject.DestroyAllChildren();
                break;
            case "button0":
                okButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(okButton.onClick, OnOk);
                break;
            case "tween0":
                anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    public override void Open(UIBattleResultData resultData)
    {
        ResultData result = resultData.Result;
        foreach (ItemInfo item in result.m_items)
        {
            AddIcon().Setup(item);
            // Example: an item whose DisplayRarity equals ITEM_RARITY_SR is listed and also queued
            // for pickup; lower rarities are only listed.
            if (item.Master.DisplayRarity >= Constants.ITEM_RARITY_SR)
            {
                pickupItems.Add(item);
            }
        }
        foreach (StackedItemInfo item in result.m_stackeditems)
        {
            AddIcon().Setup(item);
        }
        foreach (JewelInfo jewel in result.m_gems)
        {
            AddIcon().Setup(jewel);
        }
        // Reposition runs once, after every cell has been added.
        itemGrid.Reposition();

        okButton.gameObject.SetActive(true);
        anim[eANIMATION.OPEN].Play(() => StartCoroutine(Progress(resultData)));
    }

    protected override Art_UIPlayTweens CloseAnimation
    {
        get { return anim[eANIMATION.CLOSE]; }
    }

    private MultipleItemIconComponent AddIcon()
    {
        // Cells are named from the grid's child count at creation, so they come out as Reward0,
        // Reward1 and so on.
        GameObject cell = new GameObject("Reward" + itemGrid.transform.childCount);
        // A new GameObject starts on the default layer, so it takes the grid's layer to be drawn
        // with it.
        cell.layer = itemGrid.gameObject.layer;
        cell.transform.SetParentAndReset(itemGrid.transform);
        return cell.AddComponent<MultipleItemIconComponent>();
    }

    private void OnOk()
    {
        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
        isOk = true;
    }

    private IEnumerator Progress(UIBattleResultData resultData)
    {
        OnTapValid();
        // Either OK or a tap made after the open tween ends the wait.
        while (!isOk && !IsSkip)
        {
            yield return null;
        }
        okButton.gameObject.SetActive(false);

        // With no factory set, the pickups are skipped and the step ends right after OK.
        if (Pickup != null)
        {
            foreach (ItemInfo item in pickupItems)
            {
                // The factory must return a BattleResultPickupComponent, or the cast throws.
                BattleResultPickupComponent pickup = (BattleResultPickupComponent)Pickup();
                pickup.SetItem(item);
                pickup.Open(resultData);
                // Waits for the pickup's own button before moving on.
                while (!pickup.IsDone)
                {
                    yield return null;
                }
                // Close starts the pickup's close tween; the next pickup opens without waiting for
                // that tween to end.
                pickup.Close();
            }
        }

        IsDone = true;
    }
}
