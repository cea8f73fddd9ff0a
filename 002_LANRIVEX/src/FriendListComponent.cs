/*
 * Binds the friends tab's named parts, then fills them. InitializeAfterSetupGameObjectList creates
 * the banner list over the bound grid and scroll view and writes the fixed friend limit.
 * UpdateFriendList writes the friend count and passes a sorted copy of the friends to the banner
 * list, which rebuilds every banner.
 */
using System.Collections.Generic;
using UniLinq;

/// <summary>
/// The friends tab: the list of friends, newest login first, the friend count, and the buttons to
/// the friend search and to the friend requests (with an alert while requests wait).
/// </summary>
public class FriendListComponent : GameObjectListComponentBase
{
    /// <summary>
    /// Public so the owning screen can attach click handlers; this component adds none to these
    /// buttons.
    /// </summary>
    public UIButton OpenSearchFriendButton { get; private set; }
    public UIButton OpenManageFriendRequestButton { get; private set; }
    public UIWidget ApprovalAlertIcon { get; private set; }

    UIGrid grid;
    UIScrollView scrollView;
    UILabel friendCountLabel;
    UILabel friendLimitLabel;
    FriendBannerListComponent bannerList;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "button0":
                OpenSearchFriendButton = obj.obj.GetComponent<UIButton>();
                break;
            case "button1":
                OpenManageFriendRequestButton = obj.obj.GetComponent<UIButton>();
                break;
            case "icon0":
                ApprovalAlertIcon = obj.obj.GetComponent<UIWidget>();
                break;
            case "grid":
                grid = obj.obj.GetComponent<UIGrid>();
                break;
            case "scrollview":
                scrollView = obj.obj.GetComponent<UIScrollView>();
                break;
            case "text0":
                friendCountLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text1":
                friendLimitLabel = obj.obj.GetComponent<UILabel>();
                break;
        }
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        // Runs only after every part has been read, so grid and scrollView are bound by now; if a
        // part was missing, null is passed on.
        bannerList = gameObject.AddComponent<FriendBannerListComponent>();
        bannerList.Initialize(grid, scrollView);
        // The limit is a constant, so it is written only once, at setup.
        friendLimitLabel.text = Constants.FRIENDSHIP_MAXIMUM.ToString();
    }

    public void UpdateFriendList(List<LANRIVEX.Api.Friend> friends)
    {
        // Counts the list as it was given, before any sorting.
        friendCountLabel.text = friends.Count.ToString();
        // Sorts a copy, so the caller's list keeps its own order.
        List<LANRIVEX.Api.Friend> sorted = friends.ToList();
        // The order comes from Friend.CompareTo using the LoginAt comparison.
        sorted.Sort((a, b) => a.CompareTo(b, FriendCompareTo.eFriendCompareType.LoginAt));
        bannerList.UpdateObjectList(sorted);
    }
}
