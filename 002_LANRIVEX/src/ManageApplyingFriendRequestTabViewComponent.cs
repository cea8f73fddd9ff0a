using System.Collections.Generic;

/// <summary>
/// Tab view for the friend requests the player has sent; each can be withdrawn, or all at once.
/// It keeps a pending list so it can be filled before it is shown.
/// </summary>
public class ManageApplyingFriendRequestTabViewComponent : GameObjectListComponentBase
{
    public UIButton CloseButton;
    public UIButton AllWithdrawButton;

    public OperationFriendBannerListUIComponent FriendBannerList;

    private List<LANRIVEX.Api.Friend> friendList = new List<LANRIVEX.Api.Friend>();

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "button0":
                CloseButton = obj.GetComponent<UIButton>();
                CloseButton.gameObject.AddComponent<UIBackKeyEventComponent>();
                break;
            case "button1":
                AllWithdrawButton = obj.GetComponent<UIButton>();
                break;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        FriendBannerList = gameObject.AddComponent<OperationFriendBannerListUIComponent>();
    }

    /// <summary>
    /// 申請中リストを一時保管
    /// </summary>
    public void SetData(List<LANRIVEX.Api.Friend> friends)
    {
        friendList = friends;
    }

    /// <summary>
    /// 申請中リストを表示
    /// </summary>
    public void Show(List<LANRIVEX.Api.Friend> friends)
    {
        friendList = friends;
        FriendBannerList.UpdateUI(friends, FriendOperationBannerComponent.DisplayModeType.Withdraw);
        AllWithdrawButton.isEnabled = friends.Count > 0;
    }
}
