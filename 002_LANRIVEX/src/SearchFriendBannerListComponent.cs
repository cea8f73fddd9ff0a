/*
 * Lists search results as friend banners in SendFriendRequest mode and reports send clicks through
 * OnFriendRequest. Each send button is enabled only for users who are neither already applied to
 * nor already friends. UpdateUI records the results, rebuilds the grid, returns the scroll view to
 * its start and repositions. The friend-code and name search tab views derive from it and add
 * their own inputs.
 */
using System.Collections.Generic;
using System;
using UniRx;

public class SearchFriendBannerListComponent : GameObjectListComponentBase
{
    private UnityEngine.GameObject bannerPrefab;
    protected UIGrid grid;
    protected UIScrollView scrollview;

    /// <summary>
    /// Null until the first UpdateUI, then the list passed to the most recent call.
    /// </summary>
    public List<LANRIVEX.Api.Friend> SearchedFriendList { get ; private set ; }

    public Action<LANRIVEX.Api.Friend> OnFriendRequest;

    protected override void SetupByGameObjectData( GameObjectData obj )
    {
        base.SetupByGameObjectData( obj );

        switch( obj.name )
        {
            case "scrollview":
                scrollview = obj.GetComponent<UIScrollView>();
                break;
            case "grid":
                grid = obj.GetComponent<UIGrid>();
                break;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        bannerPrefab = FriendOperationBannerComponent.Prefab;
    }

    public void UpdateUI(List<LANRIVEX.Api.Friend> friends)
    {
        UpdateUI(friends  , new List<LANRIVEX.Api.Friend>() );
    }

    public void UpdateUI(List<LANRIVEX.Api.Friend> friends, List<LANRIVEX.Api.Friend> applying)
    {
        // Keeps the reference, so later edits to the caller's list are visible through this
        // property.
        SearchedFriendList = friends;
        grid.gameObject.DestroyAllChildren();

        foreach(var friend in friends)
        {
            AddFriendBanner(friend, applying);
        }

        // scrollview is optional. When it is present, the view is reset and the vertical bar is
        // set to 0 so new results start from the beginning.
        if( scrollview != null )
        {
            scrollview.ResetPosition();
            scrollview.verticalScrollBar.value = 0.0f;
        }

        grid.DelayReposition();
    }
        
    private void AddFriendBanner(LANRIVEX.Api.Friend friend, List<LANRIVEX.Api.Friend> applying)
    {
        UnityEngine.GameObject banner = NGUITools.AddChild(grid.gameObject, bannerPrefab);
        FriendOperationBannerComponent friendBanner = banner.AddComponent<FriendOperationBannerComponent>();

        friendBanner.Show(FriendOperationBannerComponent.DisplayModeType.SendFriendRequest, friend);

        // Example: a user already applied to, or already a friend, gets a disabled send button.
        // Only a user in neither state can be sent a request.
        friendBanner.SendFriendRequestButton.isEnabled = !G.FriendModel.IsApplying(friend) && !G.FriendModel.IsFriend(friend);

        friendBanner.SendFriendRequestButton.ClickAsObservable().Subscribe( _ => {
            // With no OnFriendRequest handler assigned, the click does nothing.
            if(OnFriendRequest != null)
            {
                OnFriendRequest(friendBanner.FriendBanner.currentFriend);
            }
        }).AddTo(friendBanner);
    }
        
}
