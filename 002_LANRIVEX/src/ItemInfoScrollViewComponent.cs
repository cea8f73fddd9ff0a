using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scroll list of item banners; tapping a banner reports its item.
/// </summary>
public class ItemInfoScrollViewComponent : MonoBehaviour
{
    UIScrollView scrollView;
    UIGrid grid;
    Action<ItemInfo> onSelectItem;

    public void Initialize(UIScrollView scrollView, UIGrid grid, Action<ItemInfo> onSelectItem)
    {
        this.scrollView = scrollView;
        this.grid = grid;
        this.onSelectItem = onSelectItem;
    }

    public void Clear()
    {
        grid.gameObject.DestroyAllChildren();
    }

    /// <summary>
    /// Adds a banner for each item, in list order, and scrolls back to the top.
    /// </summary>
    public void AddItems(List<ItemInfo> items)
    {
        foreach (ItemInfo item in items)
        {
            ItemOutlineBannerComponent.InstantiateComponent(grid.gameObject).SetData(item, onSelectItem);
        }
        grid.Reposition();
        scrollView.ResetPosition();
    }
}
