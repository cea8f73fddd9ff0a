/*
 * Rebuilds a grid of member banners from a member list and routes each banner's button to the
 * controller's OpenProfile. Initialize and SetController must both have run before
 * UpdateObjectList, which reads the grid, the scroll view and the controller.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// A scroll list of the members of a guild; tapping a member opens the member's profile.
/// </summary>
public class GuildFriendBannerScrollComponent : MonoBehaviour
{
    UIGrid grid;
    UIScrollView scrollView;
    GuildUIController controller;

    public void Initialize(UIGrid grid, UIScrollView scrollView)
    {
        this.grid = grid;
        this.scrollView = scrollView;
    }

    public void SetController(GuildUIController controller)
    {
        this.controller = controller;
    }

    public void UpdateObjectList(IEnumerable<LANRIVEX.Api.Friend> members)
    {
        grid.gameObject.DestroyAllChildren();
        foreach (LANRIVEX.Api.Friend member in members)
        {
            GameObject banner = NGUITools.AddChild(grid.gameObject, FriendBannerComponent.Prefab);
            banner.AddComponent<FriendBannerComponent>().Setup(member);
            // A copy per iteration, so each click handler keeps its own member.
            LANRIVEX.Api.Friend target = member;
            EventDelegate.Add(banner.GetComponent<UIButton>().onClick, () => controller.OpenProfile(target));
        }

        grid.DelayReposition();
        scrollView.ResetPosition();
    }
}
