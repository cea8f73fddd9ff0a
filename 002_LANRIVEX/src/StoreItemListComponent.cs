/*
 * Keeps a pool of StoreListBannerComponent rows under this object's UIGrid, setting up one row per
 * StoreItemData and hiding the rows that are left over. The grid and the banner prefab are fetched
 * lazily on the first SetStoreItems call. Every created row forwards its presses through
 * PushBanner to OnPushBanner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アイテム一覧.
/// </summary>
public class StoreItemListComponent : MonoBehaviour
{
    /// <summary>
    /// バナーPrefab.
    /// </summary>
    private GameObject banerPrefab;
    /// <summary>
    /// Grid.
    /// </summary>
    private UIGrid grid;

    /// <summary>
    /// PushBannerイベント.
    /// </summary>
    public Action<LANRIVEX.Task.StoreItemData> OnPushBanner;

    /// <summary>
    /// バナー一覧.
    /// </summary>
    private List<StoreListBannerComponent> banners = new List<StoreListBannerComponent>();

    /// <summary>
    /// PushBanner.
    /// </summary>
    /// <param name="data">アイテムデータ.</param>
    private void PushBanner(LANRIVEX.Task.StoreItemData data)
    {
        if (this.OnPushBanner != null)
        {
            this.OnPushBanner(data);
        }
    }

    /// <summary>
    /// セットアップ.
    /// </summary>
    /// <param name="type">ストアタイプ.</param>
    /// <param name="items">アイテム一覧.</param>
    public void SetStoreItems(LANRIVEX.Task.eSTORE_TYPE type, List<LANRIVEX.Task.StoreItemData> items)
    {
        // Fetched on first use, since this component is added at runtime and has no setup step of
        // its own.
        if (this.grid == null)
        {
            this.grid = this.gameObject.GetComponent<UIGrid>();
        }

        if (this.banerPrefab == null)
        {
            this.banerPrefab = StoreListBannerComponent.LoadPrefab();
        }

        if (items != null)
        {
            // Loops to the larger of the pool size and the item count, creating any missing rows
            // on the way. With 2 rows and 4 items, 2 rows are created and all 4 are set up. With 5
            // rows and 3 items, 3 are set up and 2 are hidden.
            int bannerCount = Mathf.Max(this.banners.Count, items.Count);
            for (int i = 0; i < bannerCount; ++i)
            {
                if (this.banners.Count <= i)
                {
                    GameObject instance = GameObject.Instantiate(this.banerPrefab) as GameObject;
                    instance.transform.SetParentAndReset(this.transform);
                    StoreListBannerComponent script = instance.AddComponent<StoreListBannerComponent>();
                    script.OnPushBanner = this.PushBanner;
                    this.banners.Add(script);
                }

                if (i < this.banners.Count && i < items.Count)
                {
                    this.banners[i].Setup(type, items[i]);
                }
                else if (items.Count <= i)
                {
                    this.banners[i].Hide();
                }
            }
        }
        else
        {
            // A null list hides every existing row and creates no new ones.
            for (int i = 0; i < this.banners.Count; ++i)
            {
                this.banners[i].Hide();
            }
        }

        // Repositions after all rows are set up or hidden, so the grid lays out the final set.
        this.grid.Reposition();
    }
}
