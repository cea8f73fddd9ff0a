using UnityEngine;

/// <summary>
/// A friend banner with the buttons of one operation on the player: send a request, approve or
/// deny a request, withdraw one's own request, or unblock. The display mode shows the buttons of
/// its operation and hides the others.
/// </summary>
public class FriendOperationBannerComponent : GameObjectListComponentBase
{
    public enum DisplayModeType
    {
        SendFriendRequest,
        DenialAndApproval,
        Withdraw,
        Unblock,
    }

    public static GameObject Prefab
    {
        get
        {
            return Resources.Load("UI/Common/Component/pre_Grp_friendOperationBanner") as GameObject;
        }
    }

    public FriendBannerComponent FriendBanner { get; private set; }

    public UIButton SendFriendRequestButton { get; private set; }
    public UIButton ApprovalButton { get; private set; }
    public UIButton DenialButton { get; private set; }
    public UIButton WithdrawButton { get; private set; }
    public UIButton UnblockButton { get; private set; }

    protected override void Awake()
    {
        // A banner added below a hidden list wakes only when shown: Show has set it up already.
        if (FriendBanner != null)
        {
            return;
        }
        base.Awake();
        FriendBanner = gameObject.AddComponent<FriendBannerComponent>();
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "button0":
                SendFriendRequestButton = obj.obj.GetComponent<UIButton>();
                break;
            case "button1":
                ApprovalButton = obj.obj.GetComponent<UIButton>();
                break;
            case "button2":
                DenialButton = obj.obj.GetComponent<UIButton>();
                break;
            case "button3":
                WithdrawButton = obj.obj.GetComponent<UIButton>();
                break;
            case "button4":
                UnblockButton = obj.obj.GetComponent<UIButton>();
                break;
        }
    }

    public void Show(DisplayModeType mode, LANRIVEX.Api.Friend friend)
    {
        Awake();
        FriendBanner.Setup(friend);
        SendFriendRequestButton.gameObject.SetActive(mode == DisplayModeType.SendFriendRequest);
        ApprovalButton.gameObject.SetActive(mode == DisplayModeType.DenialAndApproval);
        DenialButton.gameObject.SetActive(mode == DisplayModeType.DenialAndApproval);
        WithdrawButton.gameObject.SetActive(mode == DisplayModeType.Withdraw);
        UnblockButton.gameObject.SetActive(mode == DisplayModeType.Unblock);
    }
}
