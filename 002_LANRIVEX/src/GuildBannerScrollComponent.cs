using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// A scroll list of guild banners (search results, recommended guilds). A banner's detail button
/// opens that guild through the guild controller.
/// </summary>
public class GuildBannerScrollComponent : MonoBehaviour
{
    UIGrid grid;
    UIScrollView scrollView;
    GuildUIController controller;

    /// <summary>
    /// Called once the list has been rebuilt.
    /// </summary>
    public Action OnComplete;

    public void Initialize(UIGrid grid, UIScrollView scrollView)
    {
        this.grid = grid;
        this.scrollView = scrollView;
    }

    public void SetController(GuildUIController controller)
    {
        this.controller = controller;
    }

    public void CleanupChild()
    {
        grid.gameObject.DestroyAllChildren();
    }

    public void UpdateObjectList(List<LANRIVEX.Api.GuildSummary> guildSummaries)
    {
        CleanupChild();
        GameObject prefab = Resources.Load(GrpGuildBannerComponent.PrefabPath) as GameObject;
        foreach (LANRIVEX.Api.GuildSummary summary in guildSummaries)
        {
            GrpGuildBannerComponent banner = NGUITools.AddChild(grid.gameObject, prefab).AddComponent<GrpGuildBannerComponent>();
            banner.SetGuildSummary(summary);
            LANRIVEX.Api.GuildSummary target = summary;
            banner.OnPushDetail = () => controller.OpenOtherGuild(target.Id);
        }

        grid.DelayReposition();
        scrollView.ResetPosition();

        if (OnComplete != null)
        {
            OnComplete();
        }
    }
}
