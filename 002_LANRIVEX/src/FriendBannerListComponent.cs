using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// A scroll list of friend banners, rebuilt from the list on each update. Tapping a banner opens
/// the player's profile on the fellows screen.
/// </summary>
public class FriendBannerListComponent : MonoBehaviour
{
    UIGrid grid;
    UIScrollView scrollView;

    public void Initialize(UIGrid grid, UIScrollView scrollView)
    {
        this.grid = grid;
        this.scrollView = scrollView;
    }

    public void UpdateObjectList(List<LANRIVEX.Api.Friend> friends)
    {
        grid.gameObject.DestroyAllChildren();
        foreach (LANRIVEX.Api.Friend friend in friends)
        {
            GameObject banner = NGUITools.AddChild(grid.gameObject, FriendBannerComponent.Prefab);
            banner.AddComponent<FriendBannerComponent>().Setup(friend);

            UIButton button = banner.GetComponent<UIButton>();
            LANRIVEX.Api.Friend target = friend;
            EventDelegate.Add(button.onClick, () => G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.CompanyTask, CompanyTask.MessageId_OpenFriendProfileUI, target));
        }

        grid.DelayReposition();
        if (scrollView != null)
        {
            scrollView.ResetPosition();
        }
    }
}
