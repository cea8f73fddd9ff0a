/*
 * Shows one Friend in a banner. SetupByGameObjectData binds the named labels and sprites. The
 * total-power label is built once all parts are bound, and Setup then writes the friend's values
 * into them.
 */
using UnityEngine;

/// <summary>
/// A banner with one player of the friend lists: name, level, leader face, total power and last login.
/// </summary>
public class FriendBannerComponent : GameObjectListComponentBase
{
    public static GameObject Prefab
    {
        get
        {
            // Resources.Load runs on every access. The result is null if the asset is absent or is
            // not a GameObject.
            return Resources.Load("UI/Common/Component/pre_Grp_friendBanner") as GameObject;
        }
    }

    UILabel nameLabel;
    UILabel levelLabel;
    UISprite hairSprite;
    UISprite faceSprite;
    UILabel loginLabel;
    UITotalPowerLabel totalPowerLabel;

    public LANRIVEX.Api.Friend currentFriend { get; private set; }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "text0":
                nameLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text1":
                levelLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "icon0":
                hairSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "icon1":
                faceSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "text4":
                loginLabel = obj.obj.GetComponent<UILabel>();
                break;
        }
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        // This label finds text2 and text3 in the list itself. Setup checks whether it is null to
        // tell whether the parts have been bound yet.
        totalPowerLabel = new UITotalPowerLabel(CurrentGameObjectList, "text2", "text3");
    }

    public void Setup(LANRIVEX.Api.Friend friend)
    {
        // Not awake yet when added below a hidden list.
        if (totalPowerLabel == null)
        {
            SetupGameObjectList();
        }
        // Kept so that whoever owns the banner can tell which friend it shows.
        currentFriend = friend;
        nameLabel.text = friend.Name;
        levelLabel.text = friend.Level.ToString();
        // The hair and face sprites show the friend's leader, not the friend's own avatar.
        hairSprite.spriteName = FaceIconComponent.GetHairSpriteName((uint)friend.Leader.HairCode);
        faceSprite.spriteName = FaceIconComponent.GetFaceSpriteName((uint)friend.Leader.FaceCode);
        // Total power is cast to uint before it is shown.
        totalPowerLabel.Setup((uint)friend.TotalPower);
        // Last login as local date and time, e.g. "2017/04/01 12:34".
        loginLabel.text = ((uint)friend.LatestLoggedInAt).UnixTimeToDateTime().ToLocalTime().ToString("yyyy/MM/dd HH:mm");
    }
}
