/*
 * Builds a fixed pool of item icons under a root over several frames, then reuses it to show,
 * filter and refresh items. Setup sets the pool size and starts MakeItemListIcons. UpdateItemList
 * indexes every pool slot, so call it only after onComplete. It also records how many entries are
 * live, which SetActiveIcons uses to keep the rest hidden. The static helpers work out how many
 * grid rows fit and how to centre them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LANRIVEX;

public class RecyclableItemIconListComponent : GameObjectListComponentBase
{
    public List<RecyclableItemIconComponent> IconList { get; private set; }
    public int ViewedItemCount { get { return IconList.Count; } }
    private Transform iconRoot;
    private int DisplayIconMax;
    private Func<RecyclableItemIconComponent> IconGenerateFunction;
    /// <summary>
    /// Number of icons created per frame while the pool is built.
    /// </summary>
    private int onceMakeIconCount = 10;
    private int shownItemCount;

    public void Setup(Transform iconRoot, Func<RecyclableItemIconComponent> iconGenerateFunction, int count, Action onComplete)
    {
        this.iconRoot = iconRoot;
        this.IconGenerateFunction = iconGenerateFunction;
        DisplayIconMax = count;
        IconList = new List<RecyclableItemIconComponent>(DisplayIconMax);
        // The coroutine is hosted by G.dataloadManager, not by this component.
        G.dataloadManager.StartCoroutine(MakeItemListIcons(onComplete));
    }

    private IEnumerator MakeItemListIcons(Action onComplete)
    {
        int makeCount = DisplayIconMax;
        int i = 0;
        // A count of 25 creates 10, 10 and 5 icons over three frames. With count 0, onComplete
        // runs at once, inside Setup.
        while (makeCount != 0)
        {
            int createCount = onceMakeIconCount;
            while (createCount != 0 && makeCount != 0)
            {
                var iconObject = IconGenerateFunction();
                iconObject.transform.SetParentAndReset(iconRoot);
                // New icons stay inactive under the root until UpdateItemList shows them.
                iconObject.gameObject.SetActive(false);
                IconList.Add(iconObject);
                createCount--;
                makeCount--;
            }
            yield return null;
            i += onceMakeIconCount;
        }
        if (onComplete != null)
            onComplete();
    }

    public void UpdateItemList(List<ItemInfo> infos)
    {
        iconRoot.gameObject.SetActive(false);
        UpdateItemListIcons(infos);
        iconRoot.gameObject.SetActive(true);
    }

    private void UpdateItemListIcons(List<ItemInfo> infos)
    {
        // Icons past infos.Count are hidden but keep their previous item, which SetActiveIcons
        // ignores. If infos holds more items than the pool, the extra items are not shown.
        shownItemCount = infos.Count;
        for (int i = 0; i < DisplayIconMax; i++)
        {
            IconList[i].gameObject.SetActive(i < infos.Count);
            if (i < infos.Count)
                IconList[i].Initialize(infos[i]);
        }
    }

    public void SetActiveIcons(Func<ItemInfo, bool> isActive)
    {
        for (int i = 0; i < IconList.Count; i++)
        {
            // Icons with no item, or past the current list, are always hidden, whatever the filter would return.
            if (i < shownItemCount && IconList[i].currentItemInfo != null)
                IconList[i].gameObject.SetActive(isActive(IconList[i].currentItemInfo));
            else
                IconList[i].gameObject.SetActive(false);
        }
    }

    public void RefreshItemIcon(ItemInfo info)
    {
        if (info == null)
            return;
        // Takes the first icon whose Icon is set and whose item equals info under ==; with no
        // match, nothing happens.
        var target = IconList.Find(icon => icon.Icon != null && icon.currentItemInfo == info);
        if (target != null)
            target.Refresh();
    }

    public void OnPreOpen()
    {
        for (int i = 0; i < IconList.Count; i++)
            IconList[i].ReplaceIcon();
    }

    public void OnRelease()
    {
        for (int i = 0; i < IconList.Count; i++)
            IconList[i].DetachItemIcon();
    }

    public static int CalcGridInItemCount(UIGrid listGrid, UIWidget rectWidget)
    {
        var itemCountInLine = listGrid.maxPerLine;
        // Only whole rows count: height 500 with cellHeight 120 fits 4 rows, and with maxPerLine 4
        // that gives 16 icons.
        var itemLineCount = (int)(rectWidget.height / listGrid.cellHeight);
        return itemLineCount * itemCountInLine;
    }

    public static Vector3 CalcGridCenterPositionForVertical(UIGrid listGrid, UIWidget rectWidget)
    {
        var itemLineCount = (int)(rectWidget.height / listGrid.cellHeight);
        var contentsLineSizeY = listGrid.cellHeight * itemLineCount;
        var position = listGrid.transform.localPosition;
        // The spare height is split in half: 500 minus 4 rows of 120 leaves 20, so y is -10. x and
        // z keep the grid's position.
        position.y = (rectWidget.height - contentsLineSizeY) * -0.5f;
        return position;
    }
}
