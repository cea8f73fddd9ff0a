using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dialog with another player's profile: name, level, comment, total power and the last stage
/// played, and the button that blocks the player. Closing it plays the close tween, then calls the
/// close callback.
/// </summary>
public class OtherCharacterProfileComponent : GameObjectListComponentBase
{
    public const string PrefabPath = "UI/Common/Component/pre_Pnl_OtherProfileDialog";

    public enum eAnimationType
    {
        Open,
        Close,
    }

    Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();
    UILabel nameLabel;
    UILabel levelLabel;
    UILabel commentLabel;
    UILabel stageNameLabel;
    UISprite difficultySprite;
    UITotalPowerLabel totalPowerLabel;
    UserBlockButtonComponent blockButton;
    UserProfile profile;
    Action onClosed;
    bool isOpen;

    /// <summary>
    /// Opens the dialog as a new panel of uiManager; the panel is removed when the dialog is closed.
    /// </summary>
    public static void PopupProfile(UIManager uiManager, UserProfile profile)
    {
        ushort id = uiManager.addPanel(PrefabPath);
        OtherCharacterProfileComponent component = uiManager.getTransform(id).gameObject.AddComponent<OtherCharacterProfileComponent>();
        component.Open(profile, () => uiManager.remove(id));
    }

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
            case "text2":
                commentLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text5":
                stageNameLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "icon0":
                difficultySprite = obj.obj.GetComponent<UISprite>();
                break;
            case "button0":
                UIButton closeButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(closeButton.onClick, Close);
                closeButton.gameObject.AddComponent<UIBackKeyEventComponent>();
                break;
            case "button1":
                blockButton = obj.obj.AddComponent<UserBlockButtonComponent>();
                break;
            case "tween0":
                animations.Add(eAnimationType.Open, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                animations.Add(eAnimationType.Close, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        totalPowerLabel = new UITotalPowerLabel(CurrentGameObjectList, "text3", "text4");
        blockButton.Initialize(CurrentGameObjectList.FindByName("icon1").GetComponent<UISprite>(), CurrentGameObjectList.FindByName("node0"), Block);
    }

    public void Open(UserProfile profile, Action onClosed)
    {
        this.onClosed = onClosed;
        this.profile = profile;
        nameLabel.text = profile.Name;
        levelLabel.text = profile.Level.ToString();
        commentLabel.text = profile.Comment;
        totalPowerLabel.Setup((uint)profile.TotalPower);
        if (profile.LastStage != null)
        {
            stageNameLabel.text = profile.LastStage.name;
            difficultySprite.enabled = true;
            difficultySprite.spriteName = "txt_stageDifficulty_" + ((byte)profile.LastStage.stage_difficulty).ToString();
        }
        else
        {
            stageNameLabel.text = string.Empty;
            difficultySprite.enabled = false;
        }

        blockButton.SetProfile(profile, G.BlockListModel.BlockingUsers.Value);

        isOpen = true;
        animations[eAnimationType.Open].Play();
    }

    /// <summary>
    /// Blocks the player shown; once the server has done it the button shows the player blocked.
    /// </summary>
    void Block()
    {
        G.BlockListModel.UserBlockUser(profile.FriendCode, () => blockButton.SetProfile(profile, G.BlockListModel.BlockingUsers.Value));
    }

    /// <summary>
    /// Runs once per open, whether from the button or the back key.
    /// </summary>
    public void Close()
    {
        if (!isOpen)
        {
            return;
        }
        isOpen = false;
        animations[eAnimationType.Close].Play(() =>
        {
            if (onClosed != null)
            {
                onClosed();
            }
        });
    }
}
