/*
 * Shows the list of friends waiting for approval as banners, and turns on the approve-all button
 * only when that list has entries. Named children are bound in SetupByGameObjectData, and Awake
 * adds the banner list. A list can be stored with SetData and drawn later with Show(), or passed
 * straight to Show(friends).
 */
using System.Collections.Generic;

public class ManageApprovalFriendRequestTabViewComponent : GameObjectListComponentBase
{
    public UIButton CloseButton;
    public UIButton AllApprovalButton;

    public OperationFriendBannerListUIComponent FriendBannerList;

    private List<LANRIVEX.Api.Friend> friendList = new List<LANRIVEX.Api.Friend>();

    protected override void SetupByGameObjectData( GameObjectData obj )
    {
        base.SetupByGameObjectData( obj );

        switch( obj.name )
        {
            case "scrollview":
            case "grid":
                break;
            case "button0":
                CloseButton = obj.GetComponent<UIButton>();
				CloseButton.gameObject.AddComponent<UIBackKeyEventComponent> ();
                break;
            case "button1":
                AllApprovalButton = obj.GetComponent<UIButton>();
                break;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        FriendBannerList = gameObject.AddComponent<OperationFriendBannerListUIComponent>();
    }

    /// <summary>
    /// 承認待ち者リストを一時保管
    /// </summary>
    public void SetData( List<LANRIVEX.Api.Friend> friends )
    {
        // Keeps the caller's list reference rather than a copy, so later edits to that list appear
        // on the next Show().
        friendList = friends;
    }

    /// <summary>
    /// 保管していた承認待ち者リストを表示
    /// </summary>
    public void Show()
    {
        Show( friendList );
    }

    /// <summary>
    /// 承認待ち者リストを表示
    /// </summary>
    /// <param name="friends"></param>
    public void Show( List<LANRIVEX.Api.Friend> friends )
    {
        FriendBannerList.UpdateUI( friends ,  FriendOperationBannerComponent.DisplayModeType.DenialAndApproval);
        // Example: a list with Count 0 disables approve-all, and a list with one pending request
        // enables it.
        AllApprovalButton.isEnabled = friends.Count > 0;
    }
}
