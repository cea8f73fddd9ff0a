/*
 * Builds one friend banner per list entry under a grid, and forwards any banner button press,
 * along with that banner's friend, to the OnBannerButton callback. Awake takes the banner prefab
 * and SetupByGameObjectData finds the grid. UpdateUI then clears the grid, creates and wires a
 * banner for each friend, and asks the grid to reposition. Presses are only forwarded and are not
 * acted on here.
 */
using System.Collections.Generic;
using System;
using UniRx;

public class OperationFriendBannerListUIComponent : GameObjectListComponentBase
{
    public enum ButtonType
    {
        DenialButton,
        /// <summary>
        /// RejectButton is an alias with the same underlying value 0 as DenialButton, so a handler
        /// cannot tell the two apart. ApprovalButton follows as 1, WithdrawButton as 2,
        /// SendFriendRequestButton as 3 and UnblockButton as 4.
        /// </summary>
        RejectButton = DenialButton,
        ApprovalButton,

        WithdrawButton,

        SendFriendRequestButton,

        UnblockButton
    }

    private UnityEngine.GameObject bannerPrefab;
    private UIGrid grid;
    /// <summary>
    /// Holds the caller's list reference, which is replaced on every UpdateUI.
    /// </summary>
    protected  List<LANRIVEX.Api.Friend> currentFriendList = new List<LANRIVEX.Api.Friend>();

    /**
     * 押されたボタンをパネルへ通知する。パネルで処理する必要があるため。
     */
    public Action<ButtonType, LANRIVEX.Api.Friend> OnBannerButton;

    protected override void SetupByGameObjectData( GameObjectData obj )
    {
        base.SetupByGameObjectData( obj );

        switch( obj.name )
        {
            case "scrollview":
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

    public void UpdateUI(List<LANRIVEX.Api.Friend> friends, FriendOperationBannerComponent.DisplayModeType type)
    {
        // Old banners are destroyed first so that repeated calls do not pile up. Their click
        // subscriptions were tied to each banner with AddTo and end with it.
        grid.gameObject.DestroyAllChildren();
        currentFriendList = friends;

        foreach(LANRIVEX.Api.Friend friend in currentFriendList)
        {
            AddFriendBanner(friend, type);
        }

        // Repositioning is requested once after all banners exist, not once per banner. An empty
        // list leaves an empty grid.
        grid.DelayReposition();
    }
        
    private void AddFriendBanner(LANRIVEX.Api.Friend friend, FriendOperationBannerComponent.DisplayModeType type)
    {
        // NGUITools.AddChild instantiates the prefab under the grid, and the banner behaviour is
        // then added at run time.
        UnityEngine.GameObject banner = NGUITools.AddChild(grid.gameObject, bannerPrefab);
        FriendOperationBannerComponent friendBanner = banner.AddComponent<FriendOperationBannerComponent>();

        friendBanner.Show(type, friend);

        // All five buttons are wired whatever the display mode. The friend is read from the banner
        // at click time, not captured from the argument, so it reflects what the banner holds when
        // clicked.
        friendBanner.SendFriendRequestButton.ClickAsObservable().Subscribe( _ => {
            OnFriendBannerButtons(ButtonType.SendFriendRequestButton, friendBanner.FriendBanner.currentFriend);
        }).AddTo(friendBanner);

        friendBanner.ApprovalButton.ClickAsObservable().Subscribe( _ => {
            OnFriendBannerButtons(ButtonType.ApprovalButton, friendBanner.FriendBanner.currentFriend);
        }).AddTo(friendBanner);

        friendBanner.WithdrawButton.ClickAsObservable().Subscribe( _ => {
            OnFriendBannerButtons(ButtonType.WithdrawButton, friendBanner.FriendBanner.currentFriend);
        }).AddTo(friendBanner);

        friendBanner.DenialButton.ClickAsObservable().Subscribe( _ => {
            OnFriendBannerButtons(ButtonType.DenialButton, friendBanner.FriendBanner.currentFriend);
        }).AddTo(friendBanner);

        friendBanner.UnblockButton.ClickAsObservable().Subscribe( _ => {
            OnFriendBannerButtons(ButtonType.UnblockButton, friendBanner.FriendBanner.currentFriend);
        }).AddTo(friendBanner);
    }

    private void OnFriendBannerButtons(ButtonType type, LANRIVEX.Api.Friend friend)
    {
        // A press with no handler assigned is dropped.
        if(OnBannerButton != null)
        {
            OnBannerButton(type, friend);
        }
    }
}
